#region Using Statements

using System;
using System.Linq;
using VELRALIX.DerpOfDuty.GSM.Screens;
using Microsoft.Xna.Framework;

#endregion Using Statements

namespace VELRALIX.DerpOfDuty.GSM.Gadgets
{
    /// <summary>
    /// Base for menu entries. It keeps a selection fade that subclasses can use when drawing and
    /// sizes the entry from the screen manager's font.
    /// </summary>
    internal abstract class IMenuEntry
    {
        /// <summary>
        /// Kept between 0 and 1 by Update, rising while selected and falling otherwise.
        /// </summary>
        protected float m_fSelectionFade;

        /// <summary>
        /// Gets or sets whether this menu entry is disabled.
        /// </summary>
        public virtual bool Locked { get; set; }

        /// <summary>
        /// Gets or sets the text for the menu entry.
        /// </summary>
        public virtual string Text { get; set; }

        /// <summary>
        /// Use to implement menu entry selection.
        /// </summary>
        protected internal virtual void OnSelectEntry()
        {

        }

        /// <summary>
        /// Use to implement menu entry slide right.
        /// </summary>
        protected internal virtual void OnSlideRightEntry()
        {

        }

        /// <summary>
        /// Use to implement menu entry slide left.
        /// </summary>
        protected internal virtual void OnSlideLeftEntry()
        {

        }

        /// <summary>
        /// Gets the height of this menu entry.
        /// </summary>
        /// <param name="screen">The screen in which the entry belongs.</param>
        /// <returns>Returns the height of the menu entry.</returns>
        public virtual int GetHeight(IMenuScreen screen)
        {
            return screen.ScreenManager.Font.LineSpacing;
        }

        /// <summary>
        /// Gets the width of this menu entry.
        /// </summary>
        /// <param name="screen">The screen in which the entry belongs.</param>
        /// <returns>Returns the width of the menu entry.</returns>
        public virtual int GetWidth(IMenuScreen screen)
        {
            // Width of Text in the screen font, truncated to whole pixels.
            return (int)screen.ScreenManager.Font.MeasureString(Text).X;
        }

        /// <summary>
        /// Updates the selection fade of this menu entry.
        /// </summary>
        /// <param name="screen">The screen in which the entry belongs.</param>
        /// <param name="IsSelected">Whether or not the menu entry is selected</param>
        /// <param name="gameTime">Used for updating the selected item</param>
        public virtual void Update(IMenuScreen screen, bool IsSelected, GameTime gameTime)
        {
            // The fade moves at 4 per second, so a full change takes a quarter second. At 60
            // frames per second each frame moves it by about 0.067.
            float time = (float)gameTime.ElapsedGameTime.TotalSeconds * 4f;

            if (IsSelected)
                m_fSelectionFade = Math.Min(m_fSelectionFade + time, 1f);
            else
                m_fSelectionFade = Math.Max(m_fSelectionFade - time, 0f);
        }

        /// <summary>
        /// Draws this menu entry.
        /// </summary>
        /// <param name="screen">The screen in which the entry belongs.</param>
        /// <param name="position">The position to draw the menu entry.</param>
        /// <param name="IsSelected">Whether or not the menu entry is selected</param>
        /// <param name="IsColored">Whether or not the menu entry is colored</param>
        /// <param name="gameTime">The game time the menu entry was last updated.</param>
        public abstract void Draw(IMenuScreen screen, Vector2 position, bool IsSelected, bool IsColored, GameTime gameTime);
    }
}
