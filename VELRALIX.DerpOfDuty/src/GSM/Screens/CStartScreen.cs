/*
 * Shows the title screen and loads shared game resources in stages before accepting input. Draw
 * counts frames and Update consumes that count. Every c_iLoadFrame drawn frames Update moves one
 * step through audio, textures, sprite sheets, an empty connecting step and a trailer renderer,
 * then reaches Processing. Between steps Draw shows "LOADING...", so the player sees progress
 * between heavy loads. In Processing, Draw shows a pulsing "PRESS START" with the Start and Back
 * icons. HandleInput registers whichever pad pressed Start as the active player and opens the main
 * menu, or exits the game on Back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM;
using VELRALIX.DerpOfDuty.GSM.Input;

using VELRALIX.DerpOfDuty.Services;

using VELRALIX.DerpOfDuty.Views;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Renderers;
using VELRALIX.DerpOfDuty.Views.Factory;


using Rectangle = Microsoft.Xna.Framework.Rectangle;
using System.Text;


namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// The start screen is the first thing displayed when the game starts up.
    /// </summary>
    class CStartScreen : IGameScreen
    {
        #region Fields

        /// <summary>
        /// Const Fields
        /// </summary>
        const int c_iLoadFrame = 5;
        /// <summary>
        /// Shown at the bottom right while loading; its measured width and the font's line spacing
        /// place it.
        /// </summary>
        const string c_sLoadingMessage = "LOADING...";
        const string c_sNotSignedInMessage = "YOU MUST BE SIGNED IN\nWITH A VALID XBOX 360\nGAMERTAG IN ORDER TO PLAY\nCHERRY POKE PRISON.";
        
        /// <summary>
        /// Graphics
        /// </summary>
        Viewport m_pViewport;
        /// <summary>
        /// Both the GUI sprite-sheet texture and the button rectangles below are filled only in the
        /// LoadingSpriteSheets step, so Draw may read them only once Processing is reached.
        /// </summary>
        Texture2D m_pGuiTexture;
        Texture2D m_pTitleTexture;

        SpriteFont m_pCMoireExtraBold24SpriteFont;
        SpriteFont m_pCMoireExtraBold36SpriteFont;
        ContentManager m_pContentManager;

        Rectangle m_recBackButton = Rectangle.Empty;
        Rectangle m_recStartButton = Rectangle.Empty;
                
        /// <summary>
        /// Game conditions
        /// </summary>
        int m_iDrawCounter = 0;
        /// <summary>
        /// Starts at 0 and ramps up to 1 in Draw, so the "PRESS START" pulse grows in over about a
        /// quarter second instead of appearing at full strength.
        /// </summary>
        float m_fSelectionFade;
        /// <summary>
        /// The loading state machine starts here and only moves forward, one step per Update that
        /// finds enough frames drawn; Processing is the final state.
        /// </summary>
        StartScreenEnum m_pStartScreenEnum = StartScreenEnum.LoadingAudio;

        /// <summary>
        /// Game conditions
        /// </summary>
        Vector2 m_vecOrigin = Vector2.Zero;
        Vector2 m_vecPosition = Vector2.Zero;
        Vector2 m_vecShadowOffset = new Vector2(1f, 1f);
        /// <summary>
        /// Held in a StringBuilder so Draw can measure and draw it each frame without building a
        /// new string.
        /// </summary>
        StringBuilder m_sbStart = new StringBuilder("PRESS START");

        #endregion

        
        /// <summary>
        /// Constructor.
        /// </summary>
        public CStartScreen()
        {
            // Zero transition times together with TransitionPosition = 0 make the screen start
            // fully transitioned on rather than fading in.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            if (TransitionOnTime == TimeSpan.Zero)
                TransitionPosition = 0;

            return;
        }


        /// <summary>
        /// Load Screen Data
        /// </summary>
        public override void LoadContent()
        {
            // This manager is passed to the trailer renderer in the LoadingMisc step, so it must
            // exist before loading begins.
            if (m_pContentManager == null)
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");

            m_pViewport = this.ScreenManager.GraphicsDevice.Viewport;

            m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);
            m_pCMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            // The title texture comes from the game's shared Content manager, not
            // m_pContentManager, and is drawn stretched to the viewport bounds.
            m_pTitleTexture = this.ScreenManager.Game.Content.Load<Texture2D>(@"Textures\Title.Screen");

            base.LoadContent();

            this.ScreenManager.Game.ResetElapsedTime();

            return;
        }


        /// <summary>
        /// Unload Content
        /// </summary>
        public override void UnloadContent()
        {
            // The trailer renderer was built on m_pContentManager, so it is unregistered before
            // that manager unloads its assets.
            CViewLocator.UnregisterTrailerRenderer();
            m_pContentManager.Unload();
            m_pContentManager = null;

            base.UnloadContent();

            return;
        }        


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            // Input is ignored until every loading step has finished.
            if (m_pStartScreenEnum == StartScreenEnum.Processing)
            {
                // The check with no player index detects Start on any pad; the loop then finds
                // which pad it was, falling back to PlayerIndex.One if no per-pad check matches.
                if (pCInputState.IsNewButtonPress(Buttons.Start))
                {
                    PlayerIndex pPlayerIndex = PlayerIndex.One;

                    // Pads are scanned from One to Four and the first match wins, so if two pads
                    // press Start in the same frame the lower-numbered one becomes the player.
                    for (PlayerIndex pIndex = PlayerIndex.One; pIndex <= PlayerIndex.Four; pIndex++)
                    {
                        if (pCInputState.IsNewButtonPress(Buttons.Start, pIndex))
                        {
                            pPlayerIndex = pIndex;
                            break;
                        }
                    }

                    // The chosen index becomes the active player that other screens, such as
                    // CPurchaseScreen, later read through CServiceLocator.GetPlayerIndex.
                    CServiceLocator.Register(pPlayerIndex);

                    // The main menu is added on top; this screen is not removed.
                    ScreenManager.AddScreen(new CMainMenuScreen());
                }
                else if (pCInputState.IsNewButtonPress(Buttons.Back))
                {
                    ScreenManager.Game.Exit();
                }
            }
            
            return;
        }


        /// <summary>
        /// Exits the game once the exit confirmation is accepted.
        /// </summary>
        void ConfirmExitMessageBoxAccepted(object sender, EventArgs e)
        {
            // Has the EventHandler signature so it can be attached to an accepted-confirmation
            // event.
            ScreenManager.Game.Exit();

            return;
        }
        

        /// <summary>
        /// Allows the screen to run logic, such as updating the background,
        /// processing input, or playing background music.
        /// </summary>
        public override void Update(GameTime pGameTime, bool bOtherScreenHasFocus, bool bCoveredByOtherScreen)
        {
            // A loading step runs only while this screen is active and fully shown, and only after
            // Draw has counted at least c_iLoadFrame frames. For example, with the counter at 5
            // one step runs and the counter resets to 0, so the next step waits for five more
            // drawn frames.
            if (IsActive && ScreenState == ScreenState.Active && m_pStartScreenEnum != StartScreenEnum.Processing 
                && m_iDrawCounter >= c_iLoadFrame)
            {
                m_iDrawCounter = 0;

                switch (m_pStartScreenEnum)
                {
                    case StartScreenEnum.LoadingAudio:
                        CAudioRenderer.LoadSounds();
                        // Menu music starts only if that cue is not already playing, so a track
                        // already running is not restarted.
                        if (CAudioRenderer.IsMusicPlaying("Episode.3.Menu.Music") == false)
						{
							CAudioRenderer.PlayXactMusic("Episode.3.Menu.Music", 100);
						}
                        m_pStartScreenEnum = StartScreenEnum.LoadingTextures;
                        break;
                    
                    // The texture factory is registered with CViewLocator here so that later steps
                    // and other screens can reach it.
                    case StartScreenEnum.LoadingTextures:
                        CTextureFactory pTextureFactory = new CTextureFactory();
                        pTextureFactory.Initialize(this.ScreenManager.Game);
                        CViewLocator.Register(pTextureFactory);
                        
                        m_pStartScreenEnum = StartScreenEnum.LoadingSpriteSheets;
                        break;
                    
                    // After registering the sprite-sheet factory, the GUI texture and the Back and
                    // Start rectangles are fetched from it immediately. The Processing branch of
                    // Draw depends on them.
                    case StartScreenEnum.LoadingSpriteSheets:
                        CSpriteSheetFactory pSpriteSheetFactory = new CSpriteSheetFactory();
                        pSpriteSheetFactory.Initialize(this.ScreenManager.Game);
                        CViewLocator.Register(pSpriteSheetFactory);

                        m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GUIControlIcons);
                        m_recBackButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUIControlIcons, "xbox - Controller - Button Back");
                        m_recStartButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUIControlIcons, "xbox - Controller - Button Start");

                        m_pStartScreenEnum = StartScreenEnum.ConnectingComponentServices;
                        break;

                    // This step only advances the state, so it costs another c_iLoadFrame drawn
                    // frames before LoadingMisc.
                    case StartScreenEnum.ConnectingComponentServices:
                        m_pStartScreenEnum = StartScreenEnum.LoadingMisc;
                        break;

                    // The trailer renderer is built on this screen's content manager;
                    // UnloadContent unregisters it.
                    case StartScreenEnum.LoadingMisc:
                        CTrailerRenderer pTrailerRenderer = new CTrailerRenderer(this.ScreenManager.Game.GraphicsDevice, m_pContentManager);

                        CViewLocator.Register(pTrailerRenderer);

                        m_pStartScreenEnum = StartScreenEnum.Processing;

                        break;

                    default:
                        break;
                }
            }

            // The base update runs after the loading step, unlike CPurchaseScreen, so the IsActive
            // and ScreenState tested above hold the values from the previous frame.
            base.Update(pGameTime, bOtherScreenHasFocus, bCoveredByOtherScreen);

            return;
        }



        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            // While loading, each Draw call adds one to the counter that Update tests, which ties
            // loading progress to frames actually drawn rather than to elapsed time.
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;            
            
            // Load Content Frame Counter
            if (m_pStartScreenEnum != StartScreenEnum.Processing)
                m_iDrawCounter++;

            pSpriteBatch.Draw(m_pTitleTexture, this.m_pViewport.Bounds, Color.White * TransitionAlpha);
            // Only Processing draws the buttons, because their texture and rectangles are set in
            // the LoadingSpriteSheets step.
            if (m_pStartScreenEnum == StartScreenEnum.Processing)
            {
                double time = pGameTime.TotalGameTime.TotalSeconds;
                // Sin shifted by 1 gives pulsate in the range 0 to 2, with a period of 2π/6, about
                // 1.05 seconds.
                float pulsate = (float)Math.Sin(time * 6) + 1;
                float elapsed = (float)pGameTime.ElapsedGameTime.TotalSeconds;

                // The fade rises by 4 per second and is capped at 1; at 60 frames per second each
                // frame adds about 0.067, so it is full after 15 frames.
                m_fSelectionFade = Math.Min(m_fSelectionFade + elapsed * 4, 1);


                // Scale ranges from 1 to 1.1; with the fade at 1 and the sine at its peak, pulsate
                // is 2 and the scale is 1 + 2 × 0.05 = 1.1.
                float Scale = 1 + pulsate * 0.05f * m_fSelectionFade;

                /// Press Start Button
                m_vecPosition.X = m_pViewport.Width * 0.342f;
                // On a 1280×720 viewport the text is centred at x ≈ 437.8 with its top at 720 ×
                // 0.52 - 20 = 354.4.
                m_vecPosition.Y = m_pViewport.Height * 0.520f - 20;
                m_vecOrigin.Y = 0;

                // Setting the origin to half the measured width centres the text on
                // m_vecPosition.X, so scaling grows it evenly to both sides.
                m_vecOrigin.X = m_pCMoireExtraBold36SpriteFont.MeasureString(m_sbStart).X / 2f;

                pSpriteBatch.DrawString(m_pCMoireExtraBold36SpriteFont, m_sbStart, m_vecPosition,
                                         (Color.White * TransitionAlpha), 0, m_vecOrigin, Scale, SpriteEffects.None, 0);

                m_vecOrigin.Y = 0;
                // The Start icon is centred on the same x as the text, one font line lower, and is
                // not scaled.
                m_vecOrigin.X = m_recStartButton.Width / 2f;
                m_vecPosition.Y += m_pCMoireExtraBold36SpriteFont.LineSpacing;

                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recStartButton, (Color.White * TransitionAlpha), 0, m_vecOrigin, 1f, SpriteEffects.None, 0);

                // The Back icon and "EXIT" label end up at the same fixed baseline of y = 648 and
                // x = 126 as on CPurchaseScreen, so the two screens match.
                m_vecPosition = new Vector2(126, m_pViewport.Height - 72 - m_recBackButton.Height);
                m_vecPosition.X = 126;
                m_vecPosition.Y = 648 - m_recBackButton.Height;

                m_vecOrigin = new Vector2(0, m_recBackButton.Height);

                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recBackButton, Color.White * TransitionAlpha, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);

                m_vecPosition.X += (m_recBackButton.Width + 5);
                // The label starts 5 pixels right of the icon, its top at 648 minus the measured
                // text height plus 2.
                m_vecPosition.Y = 648 - m_pCMoireExtraBold24SpriteFont.MeasureString("EXIT").Y + 2;

                // The black copy drawn with origin (-1,-1) appears one pixel right and down,
                // forming a shadow under the white copy.
                pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", m_vecPosition, Color.Black * TransitionAlpha, 0, -m_vecShadowOffset, 1f, SpriteEffects.None, 0);
                pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", m_vecPosition, Color.White * TransitionAlpha, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
            }
            else
            {
                /// Load Game Message Box
                m_vecPosition.X = m_pViewport.Width - (m_pCMoireExtraBold36SpriteFont.MeasureString(c_sLoadingMessage).X + m_pViewport.Width * 0.1f);
                // The text's right edge sits 10% of the viewport width from the right and its
                // bottom 10% of the height above the bottom edge; on 1280×720 that is x = 1152 and
                // y = 648.
                m_vecPosition.Y = m_pViewport.Height - (m_pCMoireExtraBold36SpriteFont.LineSpacing + m_pViewport.Height * 0.1f);

                pSpriteBatch.DrawString(m_pCMoireExtraBold36SpriteFont, c_sLoadingMessage, m_vecPosition,
                                     (Color.Black * TransitionAlpha), 0, -m_vecShadowOffset, 1f, SpriteEffects.None, 0);
                pSpriteBatch.DrawString(m_pCMoireExtraBold36SpriteFont, c_sLoadingMessage, m_vecPosition,
                                         (Color.White * TransitionAlpha));
            }

            // Drawn in both loading and Processing whenever CGuideService reports trial mode.
            if (CGuideService.IsTrialMode())
            {
                // Right-aligned by measuring the text, so its right edge is 128 pixels left of x =
                // 1280, with the top at y = 72, both fixed rather than taken from the viewport.
                m_vecPosition.X = 1280 - (128 + this.m_pCMoireExtraBold24SpriteFont.MeasureString("[TRIAL MODE]").X);
                m_vecPosition.Y = 72;

                pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "[TRIAL MODE]", m_vecPosition,
                                     (Color.Black * TransitionAlpha), 0, -m_vecShadowOffset, 1f, SpriteEffects.None, 0);
                pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "[TRIAL MODE]", m_vecPosition,
                                     (Color.White * TransitionAlpha));
            }

            return;
        }
    }
}
