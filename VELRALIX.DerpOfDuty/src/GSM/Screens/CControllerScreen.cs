/*
 * Shows a picture of the controller layout over the game and closes when the player cancels.
 * HandleInput checks only the menu-cancel input for the player index that CServiceLocator
 * supplies, and routes it through OnCancel to ExitScreen. Draw places everything relative to the
 * centre of the graphics viewport. It uses rectangles looked up by name on the gameplay sprite
 * sheet and fades them with TransitionAlpha.
 */
#region Using Statements

using System;

using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.GSM.Screens;
using VELRALIX.DerpOfDuty.Services;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    internal class CControllerScreen : IGameScreen
    {
        #region Public Operators

        /// <summary>
        /// bIsPopup goes straight to IsPopup, so the caller decides whether this screen counts as a
        /// popup over the one below it.
        /// </summary>
        public CControllerScreen(bool bIsPopup)
        {
            // Flag that there is no need for the game to transition
            // off when the pause menu is on top of it.
            TransitionOnTime = TimeSpan.FromSeconds(1.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            IsPopup = bIsPopup;
            SetMenuEntryText();
        }

        #endregion

        #region Private Methods

        private void SetMenuEntryText()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Responds to user input, cancelling the screen.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.IsMenuCancel(playerIndex))
            {
                OnCancel();
            }
        }

        /// <summary>
        /// Virtual so a derived screen can change what cancelling does; HandleInput and the
        /// event-handler overload both end up here.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        /// <summary>
        /// Has the (object, EventArgs) handler shape so it can be attached to an event; sender and
        /// e are ignored.
        /// </summary>
        protected void OnCancel(Object sender, EventArgs e)
        {
            OnCancel();
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont pSpriteFont = ScreenManager.Font;

            Color pColorNewGame = new Color(94, 104, 164, TransitionAlpha);
            Color pColorOptions = new Color(118, 189, 244, TransitionAlpha);
            Color pColorExit = new Color(115, 238, 149, TransitionAlpha);
            Color pColorShadow = new Color(000, 000, 000, TransitionAlpha);
            Color pColorItemSelectedShadow = new Color(255, 255, 255, TransitionAlpha);
            Color pColorItemSelected = new Color(255, 255, 255, TransitionAlpha);
            Color pColorItemSelectedXboxLive = new Color(153, 27, 15, TransitionAlpha);

            Rectangle pRecTextureSource;
            Vector2 pVecItemPosition = new Vector2();

            Texture2D pMenuTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GAMEPLAY);
            // Source rectangles are fetched by name on every Draw call; pMenuTexture is the sheet
            // they index into.
            Rectangle pRecButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "xbox - Controller - Button B");
            Rectangle pRecSelectTexture = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "Hud - Label - Forward Thrusters");
            Rectangle pRecBackTexture = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "Hud - Label - Reverse Thrusters");
            
            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            // Half the viewport size is its centre; for a 1280 by 720 viewport this is (640, 360).
            Vector2 pViewportCenter = new Vector2(pViewport.Width, pViewport.Height) / 2.0f;
            
            pRecTextureSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "xbox - Gameplay - Controls");
            // The origin is half the source size, so the controls picture is centred on the
            // viewport rather than hung from its top-left corner.
            pSpriteBatch.Draw(pMenuTexture, pViewportCenter, pRecTextureSource, pColorItemSelectedShadow, 0, new Vector2(pRecTextureSource.Width, pRecTextureSource.Height) / 2, 1, SpriteEffects.None, 0);

            // The label is offset from the picture's top-left corner. With a 1280 by 720 viewport
            // and an 800 by 500 picture, that corner is (240, 110) and the label centre lands at
            // (525, 210). The label is then drawn with its own centre as origin.
            pVecItemPosition.X = pViewportCenter.X - (pRecTextureSource.Width / 2f) + 285;
            pVecItemPosition.Y = pViewportCenter.Y - (pRecTextureSource.Height / 2f) + 100;
            pSpriteBatch.Draw(pMenuTexture, pVecItemPosition, pRecBackTexture, pColorItemSelectedShadow, 0, new Vector2(pRecBackTexture.Width, pRecBackTexture.Height) / 2, 1, SpriteEffects.None, 0);

            // The B button sits 20 pixels in from the picture's left edge. Its top is one button
            // height plus 12 pixels above the picture's bottom edge, and a zero origin makes the
            // position its top-left corner.
            pVecItemPosition = new Vector2(pViewportCenter.X - (pRecTextureSource.Width / 2f) + 20, pViewportCenter.Y + (pRecTextureSource.Height / 2f) - (pRecButtonB.Height + 12));
            pSpriteBatch.Draw(pMenuTexture, pVecItemPosition, pRecButtonB, pColorItemSelected, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);
            // The caption starts 5 pixels to the right of the button.
            pVecItemPosition.X += pRecButtonB.Width + 5;
            // An origin of (-1, -1) draws this black copy one pixel right and down, so the
            // coloured text drawn next over it gets a drop shadow.
            pSpriteBatch.DrawString(pSpriteFont, "BACK", pVecItemPosition, pColorShadow, 0f, new Vector2(-1f, -1f), 1f, SpriteEffects.None, 0f);
            pSpriteBatch.DrawString(pSpriteFont, "BACK", pVecItemPosition, pColorItemSelectedXboxLive);

        }

        #endregion
    }
}
