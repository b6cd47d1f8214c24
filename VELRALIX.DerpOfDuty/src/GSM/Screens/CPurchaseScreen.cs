/*
 * Shows a full-screen advertisement for the full version while the voice clip
 * "King.Says.Purchase.TPK.3DD" plays and the XACT music is paused. It lets the player buy the game
 * or leave. LoadContent pauses the music and starts the clip. Every exit path (cancel, Back, A, or
 * Update finding the game no longer in trial mode) stops the clip and resumes the music before
 * ExitScreen, so the two audio calls stay paired. The X button goes through BuyGame, which opens
 * the marketplace or pushes an alert. Draw paints the advertisement and then a Back-button icon
 * with an "EXIT" label, all faded by TransitionAlpha.
 */
#region Using Directives
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty.Enumerations;

using VELRALIX.DerpOfDuty;
using VELRALIX.DerpOfDuty.GSM;
using VELRALIX.DerpOfDuty.GSM.Input;

using VELRALIX.DerpOfDuty.Services;

using VELRALIX.DerpOfDuty.Views;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Renderers;

using Rectangle = Microsoft.Xna.Framework.Rectangle;

#endregion


namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// The purchase screen advertises the full version of the game and lets the player buy it.
    /// </summary>
    class CPurchaseScreen : IGameScreen
    {
        #region Fields
        
        /// <summary>
        /// Set in LoadContent and used by DrawMenu both to measure and to draw the "EXIT" label.
        /// </summary>
        SpriteFont m_pCMoireExtraBold24SpriteFont;
        ContentManager m_pContentManager;
        PlayerIndex m_pPlayerIndex;

        /// <summary>
        /// Drawn unscaled at the screen origin, so it covers as much of the screen as its own pixel
        /// size.
        /// </summary>
        Texture2D m_pStarchonTexture;

        /// <summary>
        /// Source rectangle of the Back-button icon inside the GUIControlIcons sprite sheet; it
        /// stays Empty until LoadContent fills it, and DrawMenu takes its width and height for
        /// layout.
        /// </summary>
        Rectangle m_recBackButton = Rectangle.Empty;
                
        #endregion

        #region Initialization
          
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public CPurchaseScreen()
        {
            // Both transitions take half a second, and Draw fades everything in and out through
            // TransitionAlpha over that time.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Captured once at construction; HandleInput and BuyGame query the service locator
            // again each time rather than reading this field.
            this.m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
            
            return;
        }


        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // The screen's own content manager is created only if missing, because UnloadContent
            // nulls it and a later LoadContent must be able to build a new one.
            if (m_pContentManager == null)
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");            

            // The Circular dead zone is a process-wide setting on CInputState, so it stays in
            // effect after this screen closes.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);
            m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);                        
            // The texture comes from the game's shared Content manager, not m_pContentManager, so
            // UnloadContent below does not release it.
            m_pStarchonTexture = ScreenManager.Game.Content.Load<Texture2D>("Textures/DOD.Advertisement");
            m_recBackButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GUIControlIcons, "xbox - Controller - Button Back");

            // Pausing here pairs with the ResumeXactMusic call on each exit path; the clip's
            // second argument is false and its volume is 1.
            CAudioRenderer.PauseXactMusic();
            CAudioRenderer.PlaySoundInstance("King.Says.Purchase.TPK.3DD", false, 1f);

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();

            return;
        }


        /// <summary>
        /// Unload graphics content for the game.
        /// </summary>
        public override void UnloadContent()
        {
            // Calling Unload on the screen's manager releases only assets loaded through it;
            // nulling it lets LoadContent recreate it.
            m_pContentManager.Unload();
            m_pContentManager = null;

            return;
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            // The branches form one else-if chain, so at most one action runs per frame and a menu
            // cancel wins over the raw button checks. Back, A and X each fire only on the frame
            // the button goes from Released to Pressed, which avoids repeating while it is held.
            // The up, down and select branches do nothing.
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            // Look up inputs for OnCancel.
            if (pCInputState.IsMenuCancel(pPlayerIndex))
            {                
                // Stop the clip before resuming music, then leave; the same three steps repeat for
                // Back, A and Update's non-trial exit.
                CAudioRenderer.StopSound("King.Says.Purchase.TPK.3DD", false);
                CAudioRenderer.ResumeXactMusic();
                this.ExitScreen();
            }
            else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.Back == ButtonState.Pressed && pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.Back == ButtonState.Released)
            {                
                CAudioRenderer.StopSound("King.Says.Purchase.TPK.3DD", false);
                CAudioRenderer.ResumeXactMusic();
                this.ExitScreen();
            }
            else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.A == ButtonState.Pressed && pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.A == ButtonState.Released)
            {                
                CAudioRenderer.StopSound("King.Says.Purchase.TPK.3DD", false);
                CAudioRenderer.ResumeXactMusic();
                this.ExitScreen();
            }
            else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.X == ButtonState.Pressed && pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.X == ButtonState.Released)
            {
                // X does not close the screen; Update closes it later if the purchase ends trial
                // mode.
                BuyGame();
            }
            else if (pCInputState.IsMenuDown(pPlayerIndex))
            {
                
            }
            else if (pCInputState.IsMenuUp(pPlayerIndex))
            {

            }
            else if (pCInputState.IsMenuSelect(pPlayerIndex))
            {

            }

            return;
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel()
        {
            // Virtual so a derived screen can change what cancelling does; the event-handler
            // overload below routes through it.
            ExitScreen();

            return;
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            // Matches the EventHandler signature so the method can be attached to an event, and
            // forwards to the virtual overload.
            OnCancel();

            return;
        }

        private void BuyGame()
        {
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();

            // CanBuyGame is an extension on PlayerIndex; when it returns false the player gets an
            // explanatory alert instead of the marketplace.
            if (playerIndex.CanBuyGame())
            {
                // show the marketplace
                Guide.ShowMarketplace(playerIndex);
            }
            else
            {
                // The alert is pushed on top of this screen, which stays underneath and reappears
                // when the alert closes.
                ScreenManager.AddScreen(new CAlertMenu("IN ORDER TO UNLOCK THE FULL\nVERSION OF THIS GAME, YOU\nMUST BE LOGGED INTO XBOX\nLIVE WITH A GAMERTAG THAT\nIS ABLE TO MAKE PURCHASES."));
            }
        }


        /// <summary>
        /// Allows the screen to run logic, such as updating the background,
        /// processing input, or playing background music.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Running the base update first brings ScreenState and IsActive up to date before they
            // are tested below.
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once CGuideService reports the game is out of trial mode while this screen is active
            // and fully shown, the screen closes itself with the same audio cleanup as the input
            // exits.
            if (IsActive && ScreenState == ScreenState.Active && CGuideService.IsTrialMode() == false)
            {                
                CAudioRenderer.StopSound("King.Says.Purchase.TPK.3DD", false);
                CAudioRenderer.ResumeXactMusic();
                this.ExitScreen();
            }
        }


        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = this.ScreenManager.SpriteBatch;

            Texture2D pSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GUIControlIcons);

            Viewport pViewport = this.ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(pViewport.Width, pViewport.Height);
            Vector2 titleSafeOffset = viewportSize / 2;

            // sprite
            pSpriteBatch.Draw(m_pStarchonTexture, Vector2.Zero, Color.White * this.TransitionAlpha);
            // The advertisement is drawn first so the exit prompt sits on top of it.
            this.DrawMenu(pGameTime);

            return;
        }

        private void DrawMenu(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            Vector2 vecPosition = Vector2.Zero;
            // A negative origin of (-1,-1) moves the text one pixel right and down, which is how
            // the black shadow copy is offset from the white text.
            Vector2 vecShadowOffset = new Vector2(1f, 1f);

            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(pViewport.Width, pViewport.Height);
            Vector2 titleSafeOffset = viewportSize / 2;

            Texture2D pSpriteSheetTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GUIControlIcons);

            vecPosition.X = 126;
            // Layout uses a fixed baseline of y = 648 rather than the viewport size; with an icon
            // 40 pixels tall the icon's top lands at 608, so its bottom rests on the baseline.
            vecPosition.Y = 648 - m_recBackButton.Height;

            Vector2 vecOrigin = new Vector2(0, m_recBackButton.Height);

            pSpriteBatch.Draw(pSpriteSheetTexture, vecPosition, m_recBackButton, Color.White * TransitionAlpha, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);

            // The label starts 5 pixels right of the icon's right edge.
            vecPosition.X += (m_recBackButton.Width + 5);
            // Text height is measured each frame; a measured height of 30 puts the label's top at
            // 648 - 30 + 2 = 620, two pixels lower than resting exactly on the baseline.
            vecPosition.Y = 648 - m_pCMoireExtraBold24SpriteFont.MeasureString("EXIT").Y + 2;

            // The black shadow is drawn first and the white text second, so the white copy sits on
            // top with a one-pixel dark edge below and to the right.
            pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", vecPosition, Color.Black * TransitionAlpha, 0, -vecShadowOffset, 1f, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", vecPosition, Color.White * TransitionAlpha, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);

            return;
        }                

        #endregion
    }
}
