/*
 * Shows a popup over the screens beneath it: a window sprite centered on the viewport, a red
 * "ALERT!" title and the caller's message, each with a one-pixel black drop shadow, and an
 * A-button "DONE" prompt near the window's bottom edge. Every color is scaled by TransitionAlpha,
 * so the whole popup fades in and out over the 0.2 second transitions. In the shown code,
 * menu-select input is the only way to close it, by calling ExitScreen.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Services;

using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// The alert menu is a popup that comes up over the top of the game,
    /// showing a message until the player confirms it.
    /// </summary>
    internal class CAlertMenu : IGameScreen
    {
        #region Variables

        /// <summary>
        /// Text drawn under the title; it is measured in the 30-point font, and that width decides
        /// where it starts.
        /// </summary>
        private string m_sMessage;

        /// <summary>
        /// Source rectangle of the window inside the Gui sprite sheet, looked up once here; Draw
        /// and DrawMenu use its width and height to place the title, message and prompt relative to
        /// the window's edges.
        /// </summary>
        private Rectangle m_recAlertSummaryWindow;

        #endregion


        #region Properties

        #endregion


        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public CAlertMenu(string sMessage)
        {
            m_sMessage = sMessage;

            m_recAlertSummaryWindow = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Window - Alert");

            IsPopup = true;

            // Draw multiplies every color by TransitionAlpha, which the base screen drives during
            // these transitions.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }
        #endregion


        #region Screen Methods

        public override void LoadContent()
        {
            ContentManager pContentManager = ScreenManager.Game.Content;


        }

        public override void HandleInput(CInputState pCInputState)
        {
            // Input is checked only for the player index the service locator reports.
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.IsMenuSelect(pPlayerIndex))
            {
                // Closing is the only response; the message itself never changes after
                // construction.
                ExitScreen();
            }
        }
        #endregion


        #region Draw

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            SpriteFont pSpriteFont = ScreenManager.Font;

            // Multiplying by TransitionAlpha scales all four channels, so window, text and shadows
            // fade together.
            Color blackBgColor = new Color(0, 0, 0) * TransitionAlpha;
            Color whiteBgColor = new Color(255, 255, 255) * TransitionAlpha;
            Color redBgColor = new Color(188, 69, 69) * TransitionAlpha;
            Game pGame = ScreenManager.Game;

            SpriteFont pSpriteFont1 = CFontFactory.GetInstance().GetGuiFont(pGame, GuiFonts.MoireExtraBold36SpriteFont);
            SpriteFont pSpriteFont2 = CFontFactory.GetInstance().GetGuiFont(pGame, GuiFonts.MoireExtraBold30SpriteFont);

            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2f / 3f);

            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecScreenCenter = new Vector2(pViewport.Width, pViewport.Height) / 2f;
            Vector2 vecPosition = new Vector2(pViewport.Width, pViewport.Height) / 2f;

            Texture2D pGuiTexture2D = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);

            Vector2 vecOffset = new Vector2(m_recAlertSummaryWindow.Width, m_recAlertSummaryWindow.Height) / 2f;

            // The origin is half the source rectangle, so the window's center lands on the
            // viewport center; for a 1280x720 viewport and a 600x300 window, its top-left ends up
            // at (340, 210).
            pSpriteBatch.Draw(pGuiTexture2D, vecPosition, m_recAlertSummaryWindow, whiteBgColor, 0, vecOffset, 1f, SpriteEffects.None, 0);

            vecPosition.Y = vecScreenCenter.Y - (m_recAlertSummaryWindow.Height / 2f) + 20;

            vecPosition.X = vecScreenCenter.X - (m_recAlertSummaryWindow.Width / 2f) + 30;



            // The title starts 20 pixels below the window's top edge plus three quarters of the
            // title font's line spacing; for the 300-pixel window on a 720 viewport that is 230 +
            // 0.75 × LineSpacing.
            vecPosition.Y = vecScreenCenter.Y - (m_recAlertSummaryWindow.Height / 2f) + 20 + (pSpriteFont1.LineSpacing * 0.75f);

            // Centers the title on the screen; the next line then moves it 140 pixels left, the
            // same shift the message and the DONE prompt get, so all three stay aligned with each
            // other.
            vecPosition.X = vecScreenCenter.X - pSpriteFont1.MeasureString("ALERT!").X / 2;
            vecPosition.X = vecPosition.X - 140;

            // The black shadow is drawn first at +1,+1 so the red title drawn next sits on top of
            // it.
            pSpriteBatch.DrawString(pSpriteFont1, "ALERT!", vecPosition + new Vector2(1f, 1f), blackBgColor);
            pSpriteBatch.DrawString(pSpriteFont1, "ALERT!", vecPosition, redBgColor);

            // The message starts one and a half title line spacings below the title's top.
            vecPosition.Y = vecPosition.Y + (pSpriteFont1.LineSpacing * 1.5f);

            // Centered by its own width in the 30-point font before the shared 140-pixel left
            // shift.
            vecPosition.X = vecScreenCenter.X - pSpriteFont2.MeasureString(m_sMessage).X / 2;
            vecPosition.X = vecPosition.X - 140;

            pSpriteBatch.DrawString(pSpriteFont2, m_sMessage, vecPosition + new Vector2(1f, 1f), blackBgColor);
            pSpriteBatch.DrawString(pSpriteFont2, m_sMessage, vecPosition, whiteBgColor);

            // The prompt is drawn last, after the window sprite.
            DrawMenu(pGameTime);
        }

        /// <summary>
        /// Draws the A-button icon followed by "DONE" as one group, centered like the title and
        /// anchored 20 pixels above the window's bottom edge.
        /// </summary>
        private void DrawMenu(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            Vector2 vecPosition = new Vector2();
            Color blackBgColor = new Color(0, 0, 0) * TransitionAlpha;
            Color whiteBgColor = new Color(255, 255, 255) * TransitionAlpha;

            SpriteFont pSpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);

            Texture2D pControllerButtonTexture2D = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);

            Rectangle pControllerButtonRectangle = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button A");

            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecScreenCenter = new Vector2(pViewport.Width, pViewport.Height) / 2f;

            vecPosition.Y = vecScreenCenter.Y + (m_recAlertSummaryWindow.Height / 2f) - 20;

            // The group's width is the icon width, a 5-pixel gap and the text width; subtracting
            // half of it centers the pair.
            vecPosition.X = vecScreenCenter.X - (pControllerButtonRectangle.Width + 5 + pSpriteFont.MeasureString("DONE").X) / 2;
            vecPosition.X = vecPosition.X - 140;

            // The origin is the icon's bottom-left corner, so vecPosition marks the icon's bottom
            // edge rather than its top.
            Vector2 vecOffset = new Vector2(0, pControllerButtonRectangle.Height);

            pSpriteBatch.Draw(pControllerButtonTexture2D, vecPosition, pControllerButtonRectangle, whiteBgColor, 0, vecOffset, 1, SpriteEffects.None, 0);

            vecPosition.X = vecPosition.X + pControllerButtonRectangle.Width + 5;

            // Vertically centers the text on the icon: with a 40-pixel icon and 30-pixel line
            // spacing the origin is 40 − 5 = 35, so the text spans from 35 to 5 pixels above
            // vecPosition, leaving 5 pixels on each side.
            vecOffset = new Vector2(0, pControllerButtonRectangle.Height - ((pControllerButtonRectangle.Height - pSpriteFont.LineSpacing) / 2f));

            pSpriteBatch.DrawString(pSpriteFont, "DONE", vecPosition + new Vector2(1f, 1f), blackBgColor, 0, vecOffset, 1, SpriteEffects.None, 0);
            pSpriteBatch.DrawString(pSpriteFont, "DONE", vecPosition, whiteBgColor, 0, vecOffset, 1, SpriteEffects.None, 0);
        }
        #endregion
    }
}
