using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.GSM.Screens;

namespace VELRALIX.DerpOfDuty.GSM.Gadgets
{
    using VELRALIX.DerpOfDuty.GSM.Managers;
    /// <summary>
    /// A menu entry that draws its text with a shadow, can pulse, and shows cursor arrows on both
    /// sides when it is selected.
    /// </summary>
    class CMenuEntryLabel : IMenuEntry
    {
        string                      m_sText;

        //Display string as selected on the screen, user can input with the menu system.
        public override string Text
        {
            get { return m_sText; }
            set { m_sText = value; }
        }

        public event EventHandler<EventArgs> Selected;

        bool m_bPulsate = true;

        /// <summary>
        /// Called when this entry is selected.
        /// </summary>
        protected internal override void OnSelectEntry()
        {
            if (Selected != null)
                Selected(this, EventArgs.Empty);
        }

        public CMenuEntryLabel(string sText, bool bPulsate)
        {
            m_sText = sText;
            m_bPulsate = bPulsate;
        }

        /// <summary>
        /// Draws property label bar the selected item on the menu.
        /// </summary>
        public override void Draw(IMenuScreen screen, Vector2 vecPosition, bool IsSelected, bool IsColored, GameTime gameTime)
        {
			CScreenManager pScreenManager = screen.ScreenManager;
            SpriteBatch pSpriteBatch = pScreenManager.SpriteBatch;
            SpriteFont pSpriteFont = pScreenManager.Font;

            // TransitionAlpha scales every color, so the entry fades in step with the screen.
            Color pEntryTextColor = (IsColored ? Color.Black : Color.White) * screen.TransitionAlpha;
            Color pColor = new Color(0xFF, 0xFF, 0xFF) * screen.TransitionAlpha;
            Color pShadowColor = Color.Black * screen.TransitionAlpha;

            //pulsate the size of the selected menu entry
            double time = gameTime.TotalGameTime.TotalSeconds;
            float ftSin;
            Vector2 scale;
            scale.X = 1;
            scale.Y = 1;
            Vector2 shadowOffset = new Vector2(1, 1);

            Texture2D spriteSheet = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Common);
            Rectangle pCursorRectangle = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Common, "Hud - Mouse - Triangle");

            float pulsate = 1;

            if (m_bPulsate)
            {
                // The sine plus one stays between 0 and 2, so the scale is 1 to 1.1 at full
                // selection fade, cycling about once a second (6 rad/s).
                ftSin = (float)Math.Sin(time * 6) + 1;
                pulsate = 1 + (ftSin * 0.05f) * m_fSelectionFade;
            }

            scale.X = pulsate;
            scale.Y = pulsate * 1;

            // The shadow goes first and is shifted by (1,1) through the origin, so the text drawn
            // next covers it.
            pSpriteBatch.DrawString(pSpriteFont, m_sText, vecPosition, pShadowColor, 0, new Vector2(0, pSpriteFont.LineSpacing / 2) - shadowOffset, scale, 0, 0);

            //Only draw DEFAULT font color on a non-selected menu entry. If selected menu entry,
            // draw it on the final draw. This way it'll respond to scaling and our color scheme.
            if (!IsSelected || (IsSelected && !IsColored))
                pSpriteBatch.DrawString(pSpriteFont, m_sText, vecPosition, pEntryTextColor, 0, new Vector2(0, pSpriteFont.LineSpacing / 2), scale, 0, 0);

            if (IsSelected)
            {
                // The origin sits mid-height on the unrotated rectangle, and both arrows are
                // rotated 90 degrees.
                Vector2 pCursorOrigin = new Vector2(pCursorRectangle.Height * 0.5f, 0);

                vecPosition.X -= 10;

                pSpriteBatch.Draw(spriteSheet, vecPosition, pCursorRectangle, pColor, MathHelper.ToRadians(90), pCursorOrigin, 1, 0, 0);

                // Moves from the left arrow, 10px left of the text, to past the text's unscaled
                // width, so the right arrow leaves a matching gap. The second arrow is flipped to
                // point the other way.
                vecPosition.X += 20 + pSpriteFont.MeasureString(m_sText).X + pCursorRectangle.Width;

                pSpriteBatch.Draw(spriteSheet, vecPosition, pCursorRectangle, pColor, MathHelper.ToRadians(90), pCursorOrigin, 1, SpriteEffects.FlipVertically, 0);
            }
        }
    }
}
