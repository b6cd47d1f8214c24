using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    internal class CMessageBoxMenu : IGameScreen
    {
        #region Fields

        private string             m_sMessage;
        /// <summary>
        /// Source rectangle of the pause-window art in the Gui sheet, looked up once in the
        /// constructor and reused for drawing and button layout.
        /// </summary>
        private Rectangle          m_recPauseMenu;

        #endregion

        #region Events

        /// <summary>
        /// Raised before ExitScreen, so handlers run while this box is still on the screen stack.
        /// </summary>
        public event EventHandler<EventArgs> Accepted;
        public event EventHandler<EventArgs> Cancelled;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor with the default usage text setting.
        /// </summary>
        public CMessageBoxMenu(string message)
            : this(message, true)
        {
        }


        /// <summary>
        /// Constructor that takes the message and a usage text flag.
        /// </summary>
        public CMessageBoxMenu(string sMessage, bool includeUsageText)
        {
            m_sMessage = sMessage;
            // The sprite sheet factory must already be initialized when this screen is
            // constructed.
            m_recPauseMenu = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Window - Pause Game");

            // Marked as a popup so the screens beneath remain and are darkened in Draw rather than
            // replaced.
            IsPopup = true;
            // Both fades last 0.2 seconds, and TransitionAlpha from these fades drives every
            // colour used in Draw.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
        }

        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, accepting or cancelling the message box.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            // Only this player's controller can answer; presses on other controllers are ignored.
            PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();

            // We could check inputInstance.MenuSelect for any controller, but we pass
            // in the ControllingPlayer because only that player is allowed to
            // interact with the dialog.
            if (pCInputState.IsMenuSelect(playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                    Accepted(this, EventArgs.Empty);

                // A press that is both select and cancel counts only as accept, because select is
                // checked first.
                ExitScreen();
            }
            else if (pCInputState.IsMenuCancel(playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                    Cancelled(this, EventArgs.Empty);

                ExitScreen();
            }

            // Eat any other inputs that occur.
            return;
        }

        #endregion

        #region Drawing


        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            //
            //  Data.
            //
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont  pSpriteFont  = ScreenManager.Font;

            Color color    = new Color(255f, 255f, 255f, TransitionAlpha);
            Color colorBox = new Color(130 / 255f, 216 / 255f, 236 / 255f, TransitionAlpha);

            //
            //  Darken down any other screens that were drawn beneath the popup.
            //
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3f);  // 2/3

            //
            //  Picture The Screen
            //
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2((float)viewport.Width, (float)viewport.Height);
            Vector2 textSize = pSpriteFont.MeasureString(m_sMessage);
            // Centres the message on the viewport. For example, 1280x720 with a 400x48 message
            // gives (440, 336).
            Vector2 textPosition = (viewportSize - textSize) / 2;
            Vector2 pos = new Vector2((float)viewport.Width, (float)viewport.Height) / 2;

            //
            //  Draw Window
            //
            Texture2D texture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);
            // The origin is the window's centre, so the window is centred on pos, which is the
            // screen centre.
            Vector2 vOrigin = new Vector2((float)m_recPauseMenu.Width, (float)m_recPauseMenu.Height) / 2;

            // The order is window, then buttons, then message, so the text ends up on top of the
            // window art.
            pSpriteBatch.Draw(texture, pos, m_recPauseMenu, color, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);

            //
            //  Draw Menu
            //
            DrawMenu(pGameTime);

            //
            //  Draw Message.
            //
            pSpriteBatch.DrawString(pSpriteFont, m_sMessage, textPosition, colorBox);
        }


        /// <summary>
        /// Lays out the row "A YES   B NO", centred horizontally near the bottom edge of the pause
        /// window.
        /// </summary>
        private void DrawMenu(GameTime pGameTime)
        {
            //
            //  Data
            //
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Vector2 pos;
            Vector2 vOrigin;

            //
            //  Initialize Colors.
            //
            Color cFocusTextColor   = new Color(130 / 255f, 216 / 255f, 236 / 255f, TransitionAlpha);
            Color cShadowColor      = new Color(000f, 000f, 000f, TransitionAlpha);
            Color cButtonColor      = new Color(255f, 255f, 255f, TransitionAlpha);

            //
            //  Initialize Fonts.
            //
            CFontFactory pCFontFactory = CFontFactory.GetInstance();
            // The font is fetched from the factory on every draw.
            SpriteFont   pSpriteFont   = pCFontFactory.GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold48SpriteFont);

            //
            //  Initialize Sprite Sheet.
            //
            CSpriteSheetFactory pCSpriteSheetFactory = CViewLocator.GetSpriteSheetFactory();
            Texture2D           pTexture2D           = pCSpriteSheetFactory.GetTexture(SpriteSheetEnum.Gui);
            // These names must match the keys in the Gui sheet exactly.
            Rectangle           rAButton             = pCSpriteSheetFactory.GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button A");
            Rectangle           rBButton             = pCSpriteSheetFactory.GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button B");

            //
            //  Picture The Screen.
            //
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2  vScreenCenter = new Vector2((float)viewport.Width, (float)viewport.Height) / 2f;

            //
            //  Set Position.
            //
            pos.Y = vScreenCenter.Y + (m_recPauseMenu.Height / 2f) - 26;
            // The row width is A + 5 + YES + 80 + B + 5 + NO, and half of it is subtracted from
            // the centre. For example, 40-wide buttons with YES 90 and NO 60 give 320, so X = 640
            // - 160 = 480 at 1280 wide. The 5 and 80 gaps must match the advances below.
            pos.X = vScreenCenter.X - (rAButton.Width + 5 + pSpriteFont.MeasureString("YES").X + 80 + rBButton.Width + 5 + pSpriteFont.MeasureString("NO").X) / 2;
            // A bottom-left origin makes pos.Y the button's bottom edge, which sits 26 pixels
            // above the window's bottom edge.
            vOrigin = new Vector2(0.0f, (float)rAButton.Height);

            //
            //  Draw A Button.
            //
            pSpriteBatch.Draw(pTexture2D, pos, rAButton, cButtonColor, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);

            //
            //  Move To Text.
            //
            pos.X = pos.X + (rAButton.Width + 5f);
            // This vertically centres one text line on the button. For example, with a 60-high
            // button and 40 line spacing, the origin is 50, so the text spans pos.Y-50 to pos.Y-10
            // around the button's middle at pos.Y-30.
            vOrigin = new Vector2(0.0f, rAButton.Height - (rAButton.Height - pSpriteFont.LineSpacing) / 2f);

            //
            //  Draw Text.
            //
            pSpriteBatch.DrawString(pSpriteFont, "YES", pos + new Vector2(1f, 1f), cShadowColor, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);
            // Drawn after the shadow, which is offset one pixel down-right, so the coloured text
            // covers it.
            pSpriteBatch.DrawString(pSpriteFont, "YES", pos, cFocusTextColor, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);


            //
            //  Set Position.
            //
            pos.X = pos.X + (pSpriteFont.MeasureString("YES").X + 80f);
            // The B button is bottom-aligned on the same baseline as A.
            vOrigin = new Vector2(0.0f, (float)rBButton.Height);

            //
            //  Draw B Button.
            //
            pSpriteBatch.Draw(pTexture2D, pos, rBButton, cButtonColor, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);

            //
            //  Move To Text.
            //
            pos.X = pos.X + (rBButton.Width + 5f);
            // Same vertical centring as the YES text.
            vOrigin = new Vector2(0.0f, rBButton.Height - (rBButton.Height - pSpriteFont.LineSpacing) / 2f);

            //
            //  Draw Text.
            //
            pSpriteBatch.DrawString(pSpriteFont, "NO", pos + new Vector2(1f, 1f), cShadowColor, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);
            pSpriteBatch.DrawString(pSpriteFont, "NO", pos, cFocusTextColor, 0.0f, vOrigin, 1.0f, SpriteEffects.None, 0.0f);
        }

        #endregion
    }
}
