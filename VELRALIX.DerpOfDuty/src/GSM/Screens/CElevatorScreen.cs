/*
 * A three-digit keypad minigame in which the player steers a hand cursor with the left thumbstick
 * and presses select over "Panel.Text" actors to type digits into an LED buffer. HandleInput
 * appends characters and handles pause, cancel and cursor movement, while Update runs a state
 * machine that tests the buffer once it is full. A match with the success code blinks the
 * "Floor.Text" actors five times with beeps, then marks the minigame successful and exits. A
 * mismatch plays a rejection alarm, then clears the buffer and the pressed keys. m_sbText,
 * m_pElevatorStateEnum and m_bBlink are shared by input, update and drawing, and on exit the
 * cursor position is written back to the player.
 */
#region Using Statements

using System;
using System.Text;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

#endregion Using Statements

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    internal class CElevatorScreen : IGameScreen
    {
        private const float c_fLightTransitionTime = 500f;
        /// <summary>
        /// Capacity of the LED buffer. HandleInput stops appending at this length, and Update
        /// starts checking the code when it is reached.
        /// </summary>
        private const int c_iMaximumLedLength = 3;       
        /// <summary>
        /// Compared against the whole buffer string, so only the exact three-character sequence in
        /// this order counts as a success.
        /// </summary>
        private const string c_sSuccessCode = "320";
        /// <summary>
        /// Counts completed on/off cycles in BlinkGreen. It is incremented only when the floor
        /// texts are hidden again.
        /// </summary>
        private int m_iBlinkCounter = 0;
        /// <summary>
        /// Opacity of the black full-screen overlay drawn last in Draw. 0 is transparent and 1 is
        /// fully dark, and the light states step it by 1/30 per update.
        /// </summary>
        private float m_fLightsAlphaOffset = 0;
        /// <summary>
        /// In BlinkGreen this tracks whether the floor texts are currently shown. In BlinkRed it
        /// tracks whether the alarm has been started. DrawLed draws digits in the result colour
        /// only while it is true and in black otherwise.
        /// </summary>
        private bool m_bBlink = false;
        private ElevatorStateEnum m_pElevatorStateEnum = ElevatorStateEnum.WaitingForInput;
        /// <summary>
        /// Turns green while the cursor is over a panel key in WaitingForInput, giving hover
        /// feedback.
        /// </summary>
        private Color m_pMouseColor = Color.White;
        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;
        private Texture2D m_pGameplayTexture;
        /// <summary>
        /// Cursor position in 1280x720 screen space. It is copied from the player on construction
        /// and copied back in the Exiting state, so the cursor resumes where it left off.
        /// </summary>
        private Vector2 m_vecMousePosition = Vector2.Zero;
        private Rectangle m_recButtonB = Rectangle.Empty;
        private Rectangle m_recDotSource = Rectangle.Empty;
        private Rectangle m_recHandSource = Rectangle.Empty;
        private Rectangle m_recLightsOverlay = Rectangle.Empty;
        /// <summary>
        /// Characters entered so far, at most c_iMaximumLedLength of them from HandleInput. It is
        /// emptied after a rejected code.
        /// </summary>
        private StringBuilder m_sbText = new StringBuilder(200);
        private CStage m_pCStage = null;
        private CMiniGame m_pCMiniGame = null;
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Accumulates elapsed game time between blink steps. A step fires once it exceeds 300 ms,
        /// and it is reset to zero on entering a blink state and after each green step.
        /// </summary>
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;

        public CElevatorScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            m_pCStage = pCStage;
            m_pCMiniGame = pCMiniGame;
            // Entering the minigame resets the player's score to zero.
            pCPlayer.Score = 0;
            m_vecMousePosition = pCPlayer.MousePosition;
            // Zero transition times make the screen appear and leave instantly, so TransitionAlpha
            // is effectively 1 while it is active.
            TransitionOnTime = TimeSpan.FromSeconds(0f);
            TransitionOffTime = TimeSpan.FromSeconds(0f);
        }

        public override void LoadContent()
        {
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);
            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gameplay);
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Dot");
            m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Hud - Mouse");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Number.Glow-Large");
            
            // Resets XNA's elapsed-time tracking so the time spent loading content is not reported
            // as one long frame to the first Update.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Leaving the screen empties the level's robots and bullets and stops any controller
            // vibration for the active player.
            CModelLocator.GetLevel().ClearRobotList();
            CModelLocator.GetLevel().BulletList.Clear();

            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0f, 0f);
        }

        /// <summary>
        /// The branches are checked in priority order. Pause, select and cancel return early, so
        /// the cursor does not move on those frames. Vertical movement sits outside the chain, so
        /// both axes can move in the same frame.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.PauseGame(pPlayerIndex))
            {
                // The voice-over is paused before the pause menu is pushed on top. While that menu
                // has focus, Update's IsActive check halts the state machine.
                CAudioRenderer.PauseVoiceOver();
                ScreenManager.AddScreen(new CPauseMenu());
                return;
            }
            else if (pCInputState.IsMenuSelect(pPlayerIndex))
            {
                // Asks the stage for the actor at the cursor position, which may be null.
                CActor pCActor = m_pCStage.OnClick(m_vecMousePosition);
                // A key is accepted only while the buffer has room, the actor's name starts with
                // the 10-character prefix "Panel.Text", and the actor is still hidden. Visible
                // marks a pressed key, so each key can be used once until the buffer is reset.
                if (pCActor != null && m_sbText.Length < c_iMaximumLedLength && pCActor.Name.Left(10) == "Panel.Text" && pCActor.Visible == false)
                {
                    CAudioRenderer.PlaySound("Keypad.Tone");
                    // The digit is the last character of the actor name, so an actor named
                    // "Panel.Text3" appends '3'.
                    m_sbText.Append(pCActor.Name.Right(1));
                    pCActor.Visible = true;
                }
                return;
            }
            else if (pCInputState.IsMenuCancel(pPlayerIndex))
            {
                // Cancel hides both the floor and the panel texts and records a failure. The
                // actual exit happens in the Exiting state on the next Update.
                foreach (CActor pCActor in m_pCStage.ActorList)
                {
                    if (pCActor.Name.Left(10) == "Floor.Text")
                        pCActor.Visible = false;
                }
                foreach (CActor pCActor in m_pCStage.ActorList)
                {
                    if (pCActor.Name.Left(10) == "Panel.Text")
                        pCActor.Visible = false;
                }
                m_pCMiniGame.IsSuccess = false;
                m_pElevatorStateEnum = ElevatorStateEnum.Exiting;
                return;
            }
            else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
            {
                m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8;

                // Clamps the cursor so the hand sprite stays fully inside the 1280-pixel-wide
                // screen.
                if (m_vecMousePosition.X > 1280 - m_recHandSource.Width)
                {
                    m_vecMousePosition.X = 1280 - m_recHandSource.Width;
                }
                else if (m_vecMousePosition.X < 0)
                {
                    m_vecMousePosition.X = 0;
                }
            }

            if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
            {
                // Subtracted because stick Y is positive when pushed up while screen Y grows
                // downward. The result is clamped to the 720-pixel height minus the sprite height.
                m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * 8;
                if (m_vecMousePosition.Y > 720 - m_recHandSource.Height)
                {
                    m_vecMousePosition.Y = 720 - m_recHandSource.Height;
                }
                else if (m_vecMousePosition.Y < 0)
                {
                    m_vecMousePosition.Y = 0;
                }
            }
        }        

        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // The state machine runs only while this screen has focus and is fully transitioned
            // on, so it freezes under the pause menu.
            if (IsActive && ScreenState == ScreenState.Active)
            {
                switch (m_pElevatorStateEnum)
                {
                    case ElevatorStateEnum.TurnLightsOn:
                        // Fades the overlay out from 1 to 0 in 30 updates, then hands control to
                        // keypad input.
                        m_fLightsAlphaOffset -= 1f / 30f;
                        if (m_fLightsAlphaOffset <= 0f)
                        {
                            m_fLightsAlphaOffset = 0f;
                            m_pElevatorStateEnum = ElevatorStateEnum.WaitingForInput;
                        }
                        break;
                    case ElevatorStateEnum.WaitingForInput:

                        // Evaluation starts only once three characters are in the buffer. Until
                        // then the hover colour is updated instead.
                        if(m_sbText.Length >= c_iMaximumLedLength)
                        {
                            if(m_sbText.ToString() == c_sSuccessCode)
                            {
                                m_bBlink = false;
                                m_iBlinkCounter = 0;
                                m_tsBlinkTimerDelay = TimeSpan.Zero;
                                // The blink counter is reset only for the green path, because
                                // BlinkRed finishes on the end of the alarm sound rather than on a
                                // count.
                                m_pElevatorStateEnum = ElevatorStateEnum.BlinkGreen;
                            }
                            else
                            {                                
                                m_bBlink = false;
                                m_tsBlinkTimerDelay = TimeSpan.Zero;
                                m_pElevatorStateEnum = ElevatorStateEnum.BlinkRed;
                            }
                        }
                        else
                        {
                            CActor pCActor = m_pCStage.OnClick(m_vecMousePosition);
                            if (pCActor != null && pCActor.Name.Left(10) == "Panel.Text")
                            {
                                m_pMouseColor = Color.Green;
                            }
                            else
                            {
                                m_pMouseColor = Color.White;
                            }
                        }

                        break;
                    case ElevatorStateEnum.BlinkGreen:
                        // Every time more than 300 ms has built up, this toggles between a beep
                        // with the floor texts shown and the texts hidden, counting one cycle on
                        // each hide.
                        m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
                        if(m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(300f))
                        {
                            if(m_bBlink)
                            {
                                m_iBlinkCounter++;
                                foreach (CActor pCActor in m_pCStage.ActorList)
                                {
                                    if (pCActor.Name.Left(10) == "Floor.Text")
                                        pCActor.Visible = false;
                                }
                                
                                m_bBlink = false;
                            }
                            else
                            {
                                CAudioRenderer.PlaySound("Beep");
                                foreach (CActor pCActor in m_pCStage.ActorList)
                                {
                                    if (pCActor.Name.Left(10) == "Floor.Text")
                                        pCActor.Visible = true;
                                }
                                m_bBlink = true;
                            }
                            m_tsBlinkTimerDelay = TimeSpan.Zero;
                        }
                        // Five cycles means ten toggles of just over 300 ms each, so roughly three
                        // seconds pass before success is reported and the screen exits.
                        if(m_iBlinkCounter >= 5 && m_sbText.ToString() == c_sSuccessCode)
                        {
                            m_pCMiniGame.IsSuccess = true;
                            m_pElevatorStateEnum = ElevatorStateEnum.Exiting;
                        }
                        break;
                    case ElevatorStateEnum.BlinkRed:
                        m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
                        // After the first 300 ms the rejection alarm starts once, guarded by
                        // m_bBlink. Each later update then waits for that sound to stop playing.
                        if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(300f))
                        {
                            if (!m_bBlink)
                            {
                                CAudioRenderer.PlaySound("Alarm.Code.Rejected", false, 1f);
                            }
                            m_bBlink = true;                            
                        }
                        if(m_bBlink == true && !CAudioRenderer.IsSoundPlaying("Alarm.Code.Rejected"))
                        {
                            m_bBlink = false;
                            // Once the alarm has finished, every pressed panel key is hidden again
                            // and the buffer is emptied, so the player can retype the code from
                            // scratch.
                            foreach (CActor pCActor in m_pCStage.ActorList)
                            {
                                if (pCActor.Name.Left(10) == "Panel.Text")
                                    pCActor.Visible = false;
                            }
                            m_sbText.Length = 0;
                            m_pElevatorStateEnum = ElevatorStateEnum.WaitingForInput;
                        }
                        break;
                    case ElevatorStateEnum.TurnLightsOff:
                        // Fades the overlay to fully opaque in 30 updates, then moves to Exiting.
                        m_fLightsAlphaOffset += 1f / 30f;
                        if (m_fLightsAlphaOffset >= 1f)
                        {
                            m_fLightsAlphaOffset = 1f;
                            m_pElevatorStateEnum = ElevatorStateEnum.Exiting;
                        }
                        break;
                    case ElevatorStateEnum.Exiting:
                        // Hands the cursor position back to the player and clears the level's
                        // minigame flag before removing this screen.
                        pCPlayer.MousePosition = m_vecMousePosition;
                        pCLevel.IsMiniGameOpen = false;
                        ExitScreen();
                        break;
                }
            }
        }

        /// <summary>
        /// Draw order matters. The stage comes first, then the LED digits, the B button with its
        /// EXIT label, and the cursor, with the darkening overlay last so it covers everything.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            Color white100 = new Color(255, 255, 255) * TransitionAlpha;
            Color white80 = new Color(255, 255, 255) * TransitionAlpha;
            Color white75 = new Color(255, 255, 255) * 0.75f;
            // Black scaled by the overlay opacity. At the starting value of 0 the overlay is
            // invisible.
            Color lightsColor = new Color(0, 0, 0) * m_fLightsAlphaOffset;
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            Vector2 vecPosition = new Vector2();
            Vector2 vecOrigin = new Vector2();

            CViewLocator.GetTrailerRenderer().Draw(spriteBatch, white80, m_pCStage, pGameTime);
            this.DrawLed(spriteBatch);

            // Draw the buttons
            vecPosition.X = 128f;
            // Places the B button so that its bottom edge sits 72 pixels above the bottom of the
            // 720-pixel screen.
            vecPosition.Y = 720 - (m_recButtonB.Height + 72);
            spriteBatch.Draw(m_pGameplayTexture, vecPosition, m_recButtonB, Color.White);
            vecPosition.X = vecPosition.X + m_recButtonB.Width + 5;
            // Moves the label to the right of the button with a 5-pixel gap and centres it
            // vertically against the button height.
            vecPosition.Y = vecPosition.Y + (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
            // An origin of (-1, -1) shifts the black copy one pixel right and down, forming a drop
            // shadow under the white text drawn next.
            vecOrigin.X = -1f;
            vecOrigin.Y = -1f;
            spriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecPosition, Color.Black, 0f, vecOrigin, 1f, SpriteEffects.None, 0f);
            spriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecPosition, Color.White);            

            spriteBatch.Draw(m_pGameplayTexture, m_vecMousePosition, m_recHandSource, m_pMouseColor * TransitionAlpha, 0f, Vector2.Zero, 1f, SpriteEffects.None, 0f);

            // Stretches the glow sprite over the whole 1280x720 screen, tinted by the overlay
            // colour.
            spriteBatch.Draw(m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, lightsColor);

        } //End Draw Method

        /// <summary>
        /// During the blink states the digits turn green for the success code and red otherwise.
        /// Outside those states the colour stays white, but it only shows while m_bBlink is true.
        /// </summary>
        private void DrawLed(SpriteBatch pSpriteBatch)
        {
            Color black60 = new Color(0, 0, 0) * TransitionAlpha;
            Color foreGroundTextColor = new Color(255, 255, 255) * TransitionAlpha;

            if(m_pElevatorStateEnum == ElevatorStateEnum.BlinkGreen || m_pElevatorStateEnum == ElevatorStateEnum.BlinkRed)
            {
                if(m_sbText.ToString() == c_sSuccessCode)
                    foreGroundTextColor = new Color(0, 255, 0) * TransitionAlpha;
                else
                    foreGroundTextColor = new Color(255, 0, 0) * TransitionAlpha;
            }

            
            Vector2 vecPositionEntryText = new Vector2();
            vecPositionEntryText.X = 565f;
            vecPositionEntryText.Y = 230f;
            Vector2 vecOriginEntryText = new Vector2();

            // Digits are drawn right to left. The last entered digit is placed at x 565 and each
            // earlier one 30 pixels further left, so "32" puts '2' at 565 and '3' at 535. Math.Min
            // caps the loop at three characters.
            for (int i = Math.Min(c_iMaximumLedLength, m_sbText.Length); i > 0; i--)
            {   
                // The origin is the bottom centre of each glyph, so y 230 is the digit's bottom
                // edge and x is its centre.
                vecOriginEntryText.Y = m_pMoireExtraBold36SpriteFont.LineSpacing;
                vecOriginEntryText.X = m_pMoireExtraBold36SpriteFont.MeasureString(m_sbText[i - 1].ToString()).X / 2;
                if(!m_bBlink)
                    pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_sbText[i - 1].ToString(), vecPositionEntryText, black60, 0f, vecOriginEntryText, 1f, SpriteEffects.None, 0f);
                else
                    pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_sbText[i - 1].ToString(), vecPositionEntryText, foreGroundTextColor, 0f, vecOriginEntryText, 1f, SpriteEffects.None, 0f);
                vecPositionEntryText.X -= 30f;
            }
            
        } //End Led Method      


        /// <summary>
        /// Draws a circle.
        /// </summary>
        /// <param name="vecCentrePosition">The vector centre position.</param>
        /// <param name="iRadius">The radius.</param>
        /// <param name="pSpriteBatch">Sprite plot the dot in.</param>
        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
        {
            Vector2 vecPosition;
            float fAngleStep = 0.1f;
            float fAngle = 0f;

            // Steps the angle from 0 in increments of 0.1 radians while it stays below 2π, giving
            // 63 points of radius iRadius around vecCentrePosition.
            while (fAngle < 2 * Math.PI)
            {
                try
                {
                    vecPosition = new Vector2() { X = (float)(iRadius * Math.Cos(fAngle)), Y = (float)(iRadius * Math.Sin(fAngle)) } + vecCentrePosition;
                    fAngle += fAngleStep;
                }
                catch (Exception ex)
                {
                    m_sbText.Length = 0;
                    m_sbText.Append(ex.Message);
                    m_sbText.Append(" - ");
                    m_sbText.Append(ex.StackTrace);
                }
            }
        }
    }
}
