/*
 * Shows a logo that fades in and grows from nothing to full size, then hands off to the background
 * and start screens once it has stayed up for a fixed time. LoadContent must run before Draw,
 * since Draw uses the texture it loads; UnloadContent disposes that texture and the screen's own
 * ContentManager. Update counts time only while the screen is active and fully transitioned on, so
 * the wait starts after the fade-in.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Services;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    class CMusicLogoScreen : IGameScreen
    {
        public CMusicLogoScreen()
        {
            // Both fades last 0.75 seconds, and TransitionAlpha, which drives both colour and
            // scale in Draw, moves over this span.
            TransitionOnTime = TimeSpan.FromSeconds(0.75);
            TransitionOffTime = TimeSpan.FromSeconds(0.75);
        }

        public override void LoadContent()
        {
            Game pGame = ScreenManager.Game;

            // UnloadContent nulls this field, so a later LoadContent builds a fresh manager
            // instead of reusing a disposed one.
            if (m_pContentManager == null)
                m_pContentManager = new ContentManager(pGame.Services, "Content");

            m_pLogoTexture = m_pContentManager.Load<Texture2D>("Textures/Dragon.Logo");
            // Resetting XNA's elapsed time keeps the game from running catch-up updates for the
            // time the texture load took.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            m_pLogoTexture.Dispose();
            m_pLogoTexture = null;

            m_pContentManager.Dispose();
            m_pContentManager = null;
        }

        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive && ScreenState == ScreenState.Active)
            {
                m_pElapsedTimeSpan += pGameTime.ElapsedGameTime;

                // With m_lFrameDelay at 2600, the hand-off happens once more than 2.6 seconds of
                // active time have built up.
                if (m_pElapsedTimeSpan > TimeSpan.FromMilliseconds(m_lFrameDelay))
                {
                    CLoadingScreen.Load(ScreenManager, false, new CBackgroundScreen(), new CStartScreen());
                    ScreenManager.Game.ResetElapsedTime();
                }
            }
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Color pColor = new Color(255, 255, 255) * TransitionAlpha;
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecViewportSize = new Vector2(pViewport.Width, pViewport.Height) / 2;

            // Scale follows alpha, so at alpha 0.5 the logo is drawn at half size and reaches full
            // size when fully faded in.
            m_fScale = TransitionAlpha;
            m_fAngle = 0.0f;

            // The 1280x720 source area is drawn with its own centre (640, 360) as origin at the
            // viewport centre, so scaling keeps it centred.
            pSpriteBatch.Draw(m_pLogoTexture, vecViewportSize, new Rectangle(0, 0, 1280, 720),
                pColor, m_fAngle, new Vector2(640, 360), m_fScale, SpriteEffects.None, 0f);
        }

        ContentManager m_pContentManager;
        Texture2D m_pLogoTexture;
        float m_fScale;
        float m_fAngle;

        protected long m_lFrameDelay = 2600L;
        protected TimeSpan m_pElapsedTimeSpan = TimeSpan.Zero;
    }
}
