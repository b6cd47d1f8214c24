using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty.GSM.Input;        
using VELRALIX.DerpOfDuty.Views.Audio;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// This screen spins the company logo in while the menu music starts,
    /// then loads the music logo screen.
    /// </summary>
    internal class CCompanyLogoScreen : IGameScreen
    {
        #region Variables

        private ContentManager m_pContentManager;
        private Texture2D m_pLogoTexture;

        private float m_fScale = 0f;
        private float m_fAngle = 0f;                    

        /// <summary>
        /// The logo screen waits 3100 ms after it becomes active before it loads the next screens.
        /// </summary>
        protected long m_lFrameDelay = 3100;
        protected TimeSpan m_pElapsedTimeSpan = TimeSpan.Zero;

        private int m_iFrameCount = 0;
        private int m_iRenderFrameCount = 0;

        private Viewport m_pViewport;
        private Vector2 m_vecPosition = Vector2.Zero;

        #endregion


        #region Properties

        #endregion


        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        public CCompanyLogoScreen()
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.75);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.75);
        }
        #endregion


        #region Screen Methods

        public override void LoadContent()
        {
            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }
            
            m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;

            m_pLogoTexture = m_pContentManager.Load<Texture2D>(@"Textures/PelriLin.Logo");

            // Starts the menu music only when it isn't already playing, so coming back to this
            // screen doesn't restart the track.
            if (!CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music"))
            {
                CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100f);
            }

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            this.ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
            // The ContentManager unload runs before the texture is disposed, and both references
            // are cleared so they can't be used after unload.
            m_pContentManager.Unload();
            m_pContentManager = null;

            m_pLogoTexture.Dispose();
            m_pLogoTexture = null;
        }


        #endregion



        #region UpdateAndDraw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // These counters count update and draw calls while the transition is still running.
            if (TransitionAlpha<1)
            {
                m_iFrameCount++;
            }

            if (IsActive)
            {
                if (this.ScreenState == ScreenState.Active)
                {
                    m_pElapsedTimeSpan += pGameTime.ElapsedGameTime;

                    if (m_pElapsedTimeSpan > TimeSpan.FromMilliseconds(m_lFrameDelay))
                    {
                        // This keeps firing on each later update until the loading screen takes
                        // this screen off.
                        CLoadingScreen.Load(ScreenManager, false, new CBackgroundScreen(), new CMusicLogoScreen());

                        // The loading step can take a long frame, so the timer is reset to stop
                        // the game from trying to catch up.
                        this.ScreenManager.Game.ResetElapsedTime();                        
                    }
                }
            }
        }

        
        public override void Draw(GameTime pGameTime)
        {
            if (TransitionAlpha < 1)
            {
                m_iRenderFrameCount++;
            }

            #region [ Draw Logo ]

            // Scale and spin both follow the transition, so the logo grows from nothing through
            // one full turn to full size.
            m_fScale = TransitionAlpha;
            m_fAngle = TransitionAlpha * 360;

            m_vecPosition.X = m_pViewport.Width * 0.5f;
            m_vecPosition.Y = m_pViewport.Height * 0.5f;

            // The source rectangle is the viewport bounds and the origin is the screen centre, so
            // the logo is drawn centred in a viewport-sized area and turns around that centre.
            this.ScreenManager.SpriteBatch.Draw(m_pLogoTexture, m_vecPosition, m_pViewport.Bounds, Color.White, MathHelper.ToRadians(m_fAngle), m_vecPosition, m_fScale, SpriteEffects.None, 0);
            #endregion
        }
        #endregion
    }
}
