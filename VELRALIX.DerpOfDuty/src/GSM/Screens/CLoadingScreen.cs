/*
 * Swaps one set of screens for another. Load asks every current screen to exit, then adds a
 * loading screen that holds the screens to show next. Draw notices when the loading screen is
 * active and alone and sets a flag. The following Update removes the loading screen, adds the
 * queued screens and resets the game's elapsed time. When loading is marked slow, a "LOADING..."
 * label is drawn near the bottom right while it waits.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Managers;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// The loading screen coordinates transitions between the menu system and the
    /// game itself.
    /// </summary>
    internal class CLoadingScreen : IGameScreen
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        private CLoadingScreen(CScreenManager screenManager, bool loadingIsSlow, IGameScreen[] screensToLoad)
        {
            m_bLoadingIsSlow = loadingIsSlow;
            m_pCGameScreenListToLoad = screensToLoad;

            // No fade in, so the loading screen counts as active straight away and the handover
            // can start as soon as the old screens are gone.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
        }

        /// <summary>
        /// Load the loading screen
        /// </summary>
        public static void Load(CScreenManager pCScreenManager, bool bLoadingIsSlow, params IGameScreen[] pGameScreenListToLoad)
        {
            // Screens only begin exiting here and are removed later, which is why the handover
            // waits for Draw to see this screen alone.
            IGameScreen[] pGameScreenList = pCScreenManager.GetScreens();

            foreach (IGameScreen pCScreen in pGameScreenList)
            {
                pCScreen.ExitScreen();
            }

            CLoadingScreen pCLoadingScreen = new CLoadingScreen(pCScreenManager, bLoadingIsSlow, pGameScreenListToLoad);

            pCScreenManager.AddScreen(pCLoadingScreen);
        }

        /// <summary>
        /// Updates the specified p game time.
        /// </summary>
        /// <param name="pGameTime">The p game time.</param>
        /// <param name="otherScreenHasFocus">if set to <c>true</c> [other screen has focus].</param>
        /// <param name="coveredByOtherScreen">if set to <c>true</c> [covered by other screen].</param>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (m_bOtherScreensAreGone == true)
            {
                ScreenManager.RemoveScreen(this);

                foreach (IGameScreen pCGameScreen in m_pCGameScreenListToLoad)
                {
                    // Null entries in the queued list are skipped.
                    if (pCGameScreen != null)
                    {
                        ScreenManager.AddScreen(pCGameScreen);
                    }
                }

                // ResetElapsedTime follows the additions so the time they took is not treated as
                // lag for the game to catch up on.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        /// <summary>
        /// Renders the screens.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The flag is set here in Draw, and the same call then draws the label, so a slow load
            // shows "LOADING..." for at least one frame before the next Update does the swap.
            if ((ScreenState == ScreenState.Active) && (ScreenManager.GetScreens().Length == 1))
            {
                m_bOtherScreensAreGone = true;
            }

            if (m_bLoadingIsSlow == true)
            {
                SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
                SpriteFont pSpriteFont = ScreenManager.Font;

                // Uses the fixed 1280x720 rectangle, putting the text's bottom-right corner 128
                // pixels in from the right edge and 72 up from the bottom.
                Vector2 vecViewport = new Vector2(m_recViewport.Width, m_recViewport.Height);
                Vector2 vecTextSize = pSpriteFont.MeasureString("LOADING...");

                Vector2 vecTextPosition = vecViewport - vecTextSize;
                vecTextPosition.X -= 128;
                vecTextPosition.Y -= 72;

                pSpriteBatch.DrawString(pSpriteFont, "LOADING...", vecTextPosition, Color.White * TransitionAlpha);
            }
        }

        private bool m_bLoadingIsSlow;
        private bool m_bOtherScreensAreGone;

        private IGameScreen[] m_pCGameScreenListToLoad;

        Rectangle m_recViewport = new Rectangle(0, 0, 1280, 720);
    }
}
