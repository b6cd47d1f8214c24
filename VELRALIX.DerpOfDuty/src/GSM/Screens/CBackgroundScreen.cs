using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// A background screen that is displayed
    /// whilst loading content or when the game is paused.
    /// </summary>
    internal class CBackgroundScreen : IGameScreen
    {
        private ContentManager m_pContentManager;

        private Texture2D m_pBackgroundTexture;

        private Viewport m_pViewport;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CBackgroundScreen()
        {
            // Half-second fades on both entry and exit.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Load all the content for this game screen.
        /// </summary>
        public override void LoadContent()
        {
            // The content manager is created once and reused if the screen loads again.
            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(this.ScreenManager.Game.Services, "Content");
            }

            // The viewport is captured at load time; it is not refreshed if it changes later.
            m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;
            m_pBackgroundTexture = m_pContentManager.Load<Texture2D>(@"Textures\Gui\background");
        }

        /// <summary>
        /// Unload content.
        /// </summary>
        public override void UnloadContent()
        {
            // Unloading the content manager releases the texture, so the field is cleared so it is
            // not drawn afterwards.
            m_pContentManager.Unload();
            m_pBackgroundTexture = null;
        }

        /// <summary>
        /// This screen should always work when called.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Passing false for coveredByOtherScreen keeps this screen from transitioning off when
            // another screen covers it, so it stays visible behind menus.
            base.Update(gameTime, otherScreenHasFocus, false);
        }

        /// <summary>
        /// Render the game screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch pSpriteBatch = this.ScreenManager.SpriteBatch;

            pSpriteBatch.Draw
            (
                m_pBackgroundTexture,
                m_pViewport.Bounds,
                new Color(TransitionAlpha, TransitionAlpha, TransitionAlpha)
            );
        }
    }
}
