/*
 * Runs a keypad mini game in which the player steers a hand cursor with the left thumbstick,
 * presses select over "Safe.Text" actors on the stage to type up to four characters, or cancels to
 * leave. HandleInput fills m_sbText, and Update drives a state machine in m_pSafeStateEnum. Once
 * four characters are in, Update compares them with c_sSuccessCode and blinks the LED green or
 * red. A green result sets the mini game's IsSuccess and exits, while a red one clears the entry
 * after the alarm sound ends. Draw renders the stage, the LED digits, an exit prompt, the cursor
 * and a darkening overlay, and the cursor position is read from the player on construction and
 * written back on exit.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.Utilities;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// The safe mini game screen where the player types
    /// a code on a keypad to open the safe.
    /// </summary>
    internal class CSafeScreen : IGameScreen
    {
        #region Constants

        /// <summary>
        /// Duration of the lights fade in milliseconds. Update divides it by a 16.666667 ms frame,
        /// so each update moves the overlay alpha by 1/30 and a full fade takes 30 updates.
        /// </summary>
        private const float c_fLightTransitionTime = 500;

        /// <summary>
        /// Number of characters the LED holds. Key presses are ignored and the code is checked once
        /// m_sbText reaches this length.
        /// </summary>
        private const int c_iMaximumLedLength = 4;

        /// <summary>
        /// The entry that counts as correct, compared against the whole of m_sbText in both Update
        /// and DrawLed.
        /// </summary>
        private const string c_sSuccessCode = "2013";

        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;

        private Texture2D m_pGameplayTexture;

        /// <summary>
        /// Source rectangles into m_pGameplayTexture, looked up by region name in LoadContent; they
        /// stay empty until then.
        /// </summary>
        private Rectangle m_recButtonB = new Rectangle();
        private Rectangle m_recDotSource = new Rectangle();
        private Rectangle m_recHandSource = new Rectangle();
        /// <summary>
        /// Stretched over the full 1280x720 screen and tinted black, scaled by
        /// m_fLightsAlphaOffset, to darken the scene.
        /// </summary>
        private Rectangle m_recLightsOverlay = new Rectangle();

        TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Time built up since the last blink step. It is reset to zero when BlinkGreen or BlinkRed
        /// is entered and after each green toggle.
        /// </summary>
        TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;

        /// <summary>
        /// Completed green on/off cycles; the success exit fires once this reaches five.
        /// </summary>
        int m_iBlinkCounter = 0;

        /// <summary>
        /// Opacity of the lights overlay, from 0 (invisible) to 1 (fully dark). It is stepped by
        /// the TurnLightsOn and TurnLightsOff states.
        /// </summary>
        float m_fLightsAlphaOffset = 0.0f;

        /// <summary>
        /// Cursor tint: green while the cursor hovers over a keypad actor, white otherwise.
        /// </summary>
        Color m_pMouseColor = Color.White;

        /// <summary>
        /// Top-left corner of the hand cursor in screen pixels, kept within 1280x720 minus the hand
        /// sprite's size.
        /// </summary>
        Vector2 m_vecMousePosition = new Vector2();

        /// <summary>
        /// Characters typed so far. HandleInput caps it at c_iMaximumLedLength, and it is emptied
        /// after a rejected code.
        /// </summary>
        StringBuilder m_sbText = new StringBuilder(200);

        /// <summary>
        /// Current step of the Update state machine; it starts out waiting for input.
        /// </summary>
        SafeStateEnum m_pSafeStateEnum = SafeStateEnum.WaitingForInput;

        /// <summary>
        /// Whether the LED is in its lit phase, which makes DrawLed use the green or red case
        /// colour instead of black. BlinkRed also uses it to remember that the alarm has already
        /// started.
        /// </summary>
        bool m_bBlink = false;

        CStage m_pCStage;
        CMiniGame m_pCMiniGame;

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public CSafeScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            m_pCStage = pCStage;
            m_pCMiniGame = pCMiniGame;

            // Entering the safe sets the player's score to zero, and the cursor starts at the
            // player's last recorded mouse position.
            pCPlayer.Score = 0;
            m_vecMousePosition = pCPlayer.MousePosition;
            // Zero transition times make the screen appear and disappear at once, with no fade.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
        }

        /// <summary>
        /// Load graphics content for the game screen.
        /// </summary>
        public override void LoadContent()
        {
            // Thumbstick readings use XNA's circular dead zone while this screen is loaded.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
            // Every sprite this screen draws comes from the single gameplay sprite sheet, and each
            // rectangle is a region of it fetched by name.
            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gameplay);
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Dot");
            m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Hud - Mouse");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Number.Glow-Safe");

            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            this.ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Unload graphics content used by the game screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Leaving the safe clears the level's robots and bullets and stops controller
            // vibration for the configured player.
            CModelLocator.GetLevel().ClearRobotList();
            CModelLocator.GetLevel().BulletList.Clear();
            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0f, 0f);
        }

        /// <summary>
        /// Lets the game respond to player input. Unlike the Update method,
        /// this will only be called when the gameplay screen is active.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            // The branches are exclusive, so a pause, select or cancel press skips cursor movement
            // for that call.
            if (pCInputState.PauseGame(pPlayerIndex))
            {
                CAudioRenderer.PauseVoiceOver();
                ScreenManager.AddScreen(new CPauseMenu());
            }
            else if (pCInputState.IsMenuSelect(pPlayerIndex))
            {
                // OnClick returns the stage actor under the cursor, or null when there is none.
                CActor pActor = m_pCStage.OnClick(m_vecMousePosition);

                if (pActor != null)
                {
                    if (m_sbText.Length < c_iMaximumLedLength)
                    {
                        // Only actors whose name begins with "Safe.Text" act as keys. A key's
                        // character is the last character of its name, so a name ending in 5
                        // appends '5'.
                        if (CStringUtility.Left(pActor.Name, 9) == "Safe.Text")
                        {
                            // A press registers only on a key actor that is currently hidden.
                            if (pActor.Visible == false)
                            {
                                CAudioRenderer.PlaySound("Keypad.Tone");

                                m_sbText.Append(CStringUtility.Right(pActor.Name, 1));
                            }
                        }
                    }
                }
            }
            else if (pCInputState.IsMenuCancel(pPlayerIndex))
            {
                // Cancel hides every keypad actor and marks the mini game as failed. Update then
                // carries out the exit on its next active frame.
                foreach (CActor pActor in m_pCStage.ActorList)
                {
                    if (CStringUtility.Left(pActor.Name, 9) == "Safe.Text")
                    {
                        pActor.Visible = false;
                    }
                }

                m_pCMiniGame.IsSuccess = false;
                m_pSafeStateEnum = SafeStateEnum.Exiting;
            }
            else
            {
                // Stick deflection within ±0.4 on an axis is ignored. Beyond that, the cursor
                // moves 8 pixels per unit of deflection on each call, so X = 0.5 moves it 4 pixels
                // right.
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                {
                    m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8f;

                    // Clamps the cursor so the whole hand sprite stays on the 1280-pixel-wide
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
                    // The value is subtracted because the stick's Y is positive when pushed up,
                    // while screen Y grows downward.
                    m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * 8f;

                    // The same clamp, applied vertically against the 720-pixel screen height.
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
        }

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive && this.ScreenState == ScreenState.Active)
            {
                switch (m_pSafeStateEnum)
                {
                    default:
                        break;

                    case SafeStateEnum.TurnLightsOn:
                        {
                            // A frame-based fade: each Update lowers the overlay alpha by
                            // 1/(500/16.666667) = 1/30. From full darkness it reaches zero after
                            // 30 updates, about half a second at 60 updates per second, and then
                            // waits for input.
                            m_fLightsAlphaOffset -= 1.0f / (c_fLightTransitionTime / 16.666667f);

                            if (m_fLightsAlphaOffset <= 0.0f)
                            {
                                m_fLightsAlphaOffset = 0.0f;
                                m_pSafeStateEnum = SafeStateEnum.WaitingForInput;
                            }
                        }
                        break;

                    case SafeStateEnum.WaitingForInput:
                        {
                            // While the entry is incomplete, only the cursor tint is updated:
                            // green over a "Safe.Text" actor, white elsewhere.
                            if (m_sbText.Length < c_iMaximumLedLength)
                            {
                                CActor pActor = m_pCStage.OnClick(m_vecMousePosition);

                                if (pActor != null)
                                {
                                    if (CStringUtility.Left(pActor.Name, 9) == "Safe.Text")
                                    {
                                        m_pMouseColor = Color.Green;
                                    }
                                    else
                                    {
                                        m_pMouseColor = Color.White;
                                    }
                                }
                                else
                                {
                                    m_pMouseColor = Color.White;
                                }
                            }
                            else
                            {
                                // With all four characters in, a match with c_sSuccessCode starts
                                // the green blink with a fresh counter and timer; anything else
                                // starts the red blink.
                                if (m_sbText.ToString() == c_sSuccessCode)
                                {
                                    m_bBlink = false;
                                    m_iBlinkCounter = 0;
                                    m_tsBlinkTimerDelay = TimeSpan.Zero;
                                    m_pSafeStateEnum = SafeStateEnum.BlinkGreen;

                                }
                                else
                                {
                                    m_bBlink = false;
                                    m_tsBlinkTimerDelay = TimeSpan.Zero;
                                    m_pSafeStateEnum = SafeStateEnum.BlinkRed;
                                }
                            }
                        }
                        break;

                    case SafeStateEnum.BlinkGreen:
                        {
                            // Each time more than 300 ms has built up, the blink toggles. Turning
                            // on plays a beep and shows all keypad actors, while turning off hides
                            // them and counts one cycle.
                            m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                            if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(300))
                            {
                                if (m_bBlink == true)
                                {
                                    m_iBlinkCounter++;

                                    foreach (CActor pActor in m_pCStage.ActorList)
                                    {
                                        if (CStringUtility.Left(pActor.Name, 9) == "Safe.Text")
                                        {
                                            pActor.Visible = false;
                                        }
                                    }

                                    m_bBlink = false;
                                }
                                else
                                {
                                    CAudioRenderer.PlaySound("Beep");

                                    foreach (CActor pActor in m_pCStage.ActorList)
                                    {
                                        if (CStringUtility.Left(pActor.Name, 9) == "Safe.Text")
                                        {
                                            pActor.Visible = true;
                                        }
                                    }

                                    m_bBlink = true;
                                }

                                m_tsBlinkTimerDelay = TimeSpan.Zero;
                            }

                            // After five on/off cycles, ten steps of a little over 300 ms each
                            // (about three seconds), the mini game is marked successful and the
                            // screen exits.
                            if (m_iBlinkCounter >= 5)
                            {
                                if (m_sbText.ToString() == c_sSuccessCode)
                                {
                                    m_pCMiniGame.IsSuccess = true;
                                    m_pSafeStateEnum = SafeStateEnum.Exiting;
                                }
                            }
                        }
                        break;

                    case SafeStateEnum.BlinkRed:
                        {
                            m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                            // Once more than 300 ms has passed, the rejection alarm is started a
                            // single time. m_bBlink then stays true, which lights the LED red in
                            // DrawLed.
                            if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(300))
                            {
                                if (m_bBlink == false)
                                {
                                    CAudioRenderer.PlaySound("Alarm.Code.Rejected", false, 1f);
                                }

                                m_bBlink = true;
                            }

                            if (m_bBlink == true)
                            {
                                // The entry is thrown away only after the alarm sound has
                                // finished: the keypad actors are hidden, the text is emptied and
                                // input is accepted again.
                                if (CAudioRenderer.IsSoundPlaying("Alarm.Code.Rejected") == false)
                                {
                                    m_bBlink = false;

                                    foreach (CActor pActor in m_pCStage.ActorList)
                                    {
                                        if (CStringUtility.Left(pActor.Name, 9) == "Safe.Text")
                                        {
                                            pActor.Visible = false;
                                        }
                                    }

                                    m_sbText.Length = 0;
                                    m_pSafeStateEnum = SafeStateEnum.WaitingForInput;
                                }
                            }
                        }
                        break;

                    case SafeStateEnum.TurnLightsOff:
                        {
                            // Mirrors TurnLightsOn by raising the overlay alpha by 1/30 per update
                            // until the scene is fully dark, then moves on to the exit.
                            m_fLightsAlphaOffset += 1.0f / (c_fLightTransitionTime / 16.666667f);

                            if (m_fLightsAlphaOffset >= 1.0f)
                            {
                                m_fLightsAlphaOffset = 1.0f;
                                m_pSafeStateEnum = SafeStateEnum.Exiting;
                            }
                        }
                        break;

                    case SafeStateEnum.Exiting:
                        {
                            // Update player data.
                            pCPlayer.MousePosition = m_vecMousePosition;

                            // The cursor position was handed back to the player just above, so a
                            // later safe screen's constructor starts from it. The level's open
                            // mini game flag is cleared before the screen exits.
                            pCLevel.IsMiniGameOpen = false;

                            ExitScreen();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws the safe screen.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = this.ScreenManager.SpriteBatch;
            // The stage and cursor fade with the screen transition. The lights overlay instead
            // uses m_fLightsAlphaOffset, fully transparent at 0 and solid black at 1.
            Color pBackgroundColor = new Color(255, 255, 255) * TransitionAlpha;
            Color pForegroundColor = new Color(255, 255, 255) * TransitionAlpha;
            Color pHudColor = new Color(255, 255, 255) * 0.75f;
            Color pLightsColor = new Color(0, 0, 0) * m_fLightsAlphaOffset;

            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            Vector2 vecPosition = new Vector2();
            Vector2 vecOrigin = new Vector2();

            // Draw the shared background and foreground.
            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, pBackgroundColor, m_pCStage, pGameTime);

            // The LED is drawn after the stage so its digits sit on top of it.
            this.DrawLed(pSpriteBatch);

            vecPosition.X = 128;
            // The exit prompt sits 128 pixels from the left edge and 72 pixels above the bottom of
            // the 720-pixel screen.
            vecPosition.Y = 720 - m_recButtonB.Height - 72;

            // Draw the button
            pSpriteBatch.Draw
            (
                m_pGameplayTexture,
                vecPosition,
                m_recButtonB,
                Color.White
            );

            // Draw the text.
            vecPosition.X += m_recButtonB.Width + 5;
            // Centres the label vertically on the button by adding half the difference between the
            // button height and the font's line spacing.
            vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

            // An origin of (-1, -1) shifts this black copy one pixel right and down, so it forms a
            // drop shadow under the white label drawn next.
            vecOrigin.X = -1.0f;
            vecOrigin.Y = -1.0f;

            pSpriteBatch.DrawString
            (
                m_pMoire24SpriteFont,
                "EXIT",
                vecPosition,
                Color.Black,
                0.0f,
                vecOrigin,
                1.0f,
                SpriteEffects.None,
                0.0f
            );

            pSpriteBatch.DrawString
            (
                m_pMoire24SpriteFont,
                "EXIT",
                vecPosition,
                Color.White
            );

            // Draw the hand.
            pSpriteBatch.Draw
            (
                m_pGameplayTexture,
                m_vecMousePosition,
                m_recHandSource,
                m_pMouseColor * TransitionAlpha
            );

            // Draw the lights overlay.
            pSpriteBatch.Draw
            (   
                m_pGameplayTexture,
                new Rectangle(0, 0, 1280, 720),
                m_recLightsOverlay,
                pLightsColor
            );
        }

        /// <summary>
        /// Draws the typed characters as LED digits, right-aligned on x = 820. The case colour is
        /// used only during the lit phase of a blink.
        /// </summary>
        private void DrawLed(SpriteBatch pSpriteBatch)
        {
            Color pPixelColor = new Color(0, 0, 0) * TransitionAlpha;
            Color pCaseColor = new Color(255, 255, 255) * TransitionAlpha;

            // During either blink, the lit colour is green for the correct code and red otherwise;
            // outside the blink states it stays white.
            if (m_pSafeStateEnum == SafeStateEnum.BlinkGreen || m_pSafeStateEnum == SafeStateEnum.BlinkRed)
            {
                if (m_sbText.ToString() == c_sSuccessCode)
                {
                    pCaseColor = new Color(0, 255, 0) * TransitionAlpha;
                }
                else
                {
                    pCaseColor = new Color(255, 0, 0) * TransitionAlpha;
                }
            }

            Vector2 vecPosition = new Vector2();
            Vector2 vecOrigin = new Vector2();

            vecPosition.X = 820;
            vecPosition.Y = 180;

            // Walks the text backwards, so the last typed character lands at x = 820 and each
            // earlier one 30 pixels further left; four characters land at 820, 790, 760 and 730.
            // Math.Min limits drawing to the first four characters if the text is ever longer.
            for (int i = Math.Min(c_iMaximumLedLength, m_sbText.Length); i > 0; i--)
            {
                // An origin at half the glyph's width and the full line spacing places each
                // digit's bottom centre on vecPosition.
                vecOrigin.Y = m_pMoireExtraBold36SpriteFont.LineSpacing;

                vecOrigin.X = m_pMoireExtraBold36SpriteFont.MeasureString(m_sbText[i - 1].ToString()).X * 0.5f;

                // Digits are drawn black normally and in the lit colour only while m_bBlink is
                // true.
                if (m_bBlink == false)
                {
                    pSpriteBatch.DrawString
                    (
                        m_pMoireExtraBold36SpriteFont,
                        m_sbText[i - 1].ToString(),
                        vecPosition,
                        pPixelColor,
                        0.0f,
                        vecOrigin,
                        1.0f,
                        SpriteEffects.None,
                        0.0f
                    );
                }
                else
                {
                    pSpriteBatch.DrawString
                    (
                        m_pMoireExtraBold36SpriteFont,
                        m_sbText[i - 1].ToString(),
                        vecPosition,
                        pCaseColor,
                        0.0f,
                        vecOrigin,
                        1.0f,
                        SpriteEffects.None,
                        0.0f
                    );
                }

                vecPosition.X -= 30;
            }
        }

        /// <summary>
        /// Steps an angle from 0 to 2π in 0.1-radian increments, about 63 steps, computing a point
        /// at iRadius from vecCentrePosition each time.
        /// </summary>
        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
        {
            float fStepSize = 0.1f;
            float fStepOffset = 0;

            while (fStepOffset < (2 * Math.PI))
            {
                // find the next point on the circle
                try
                {
                    Vector2 vecPosition = new Vector2
                    {
                        X = iRadius * (float)Math.Cos(fStepOffset),
                        Y = iRadius * (float)Math.Sin(fStepOffset)
                    }
                    +
                    vecCentrePosition;

                    fStepOffset += fStepSize;
                }
                catch (Exception e)
                {
                    // If an exception is thrown, its message and stack trace replace the contents
                    // of m_sbText.
                    m_sbText.Length = 0;
                    m_sbText.Append(e.Message);
                    m_sbText.Append(" - ");
                    m_sbText.Append(e.StackTrace);
                }
            }
        }
    }
}
