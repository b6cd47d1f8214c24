/*
 * Runs a memory mini-game as a popup screen. The five level actors with ids 151 to 155 light up in
 * a random order, and the player steers a hand cursor with the left thumbstick and selects the
 * same actors in that order. Update drives a state machine held in m_pVendingStateEnum.
 * HandleInput only moves the cursor, records which actor was picked and jumps to the display
 * state, or to Exiting on cancel. Each cleared round lengthens the sequence by one, a wrong press
 * drops it back to one, and clearing a round of c_iMaximumLedButtons plays a victory blink.
 * IsSuccess on the CMiniGame is set before Exiting on the cancel and victory paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    class CVendingMachineScreen : IGameScreen
    {
        private const float c_fLightTransitionTime = 0.5f * 1000.0f;
        /// <summary>
        /// Longest sequence the game asks for; a round cleared at this length ends in victory
        /// instead of a longer round.
        /// </summary>
        private const int c_iMaximumLedButtons = 5;

        /// <summary>
        /// Fonts
        /// </summary>
        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;
        
        /// <summary>
        /// Gameplay Texture
        /// </summary>
        private Texture2D m_pGameplayTexture;

        /// <summary>
        /// Source Rectangles
        /// </summary>
        private Rectangle m_recButtonB = new Rectangle();
        private Rectangle m_recDotSource = new Rectangle();
        /// <summary>
        /// Hand cursor sprite; its width and height also clamp the cursor position so the whole
        /// sprite stays inside the 1280 by 720 area.
        /// </summary>
        private Rectangle m_recHandSource = new Rectangle();
        /// <summary>
        /// Stretched over the whole screen in Draw and tinted black by m_fLightsAlphaOffset, so it
        /// works as a darkening overlay.
        /// </summary>
        private Rectangle m_recLightsOverlay = new Rectangle();

        /// <summary>
        /// Color
        /// </summary>
        private Color m_pMouseColor = Color.White;

        /// <summary>
        /// TimeSpans
        /// </summary>
        private TimeSpan m_tsButtonPressDelay = TimeSpan.Zero;
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Total time spent in VictoryFlashProcess; it is never reset, and it ends the victory
        /// blink once it passes four seconds.
        /// </summary>
        private TimeSpan m_tsValidatingTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Time since the last victory blink toggle; it is reset to zero on each toggle.
        /// </summary>
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;

        /// <summary>
        /// Lights Alpha Offset
        /// </summary>
        private float m_fLightsAlphaOffset = 0.0f;

        /// <summary>
        /// Direction of the next victory toggle: true shows all five actors and false hides them.
        /// It starts false, so the first toggle hides them.
        /// </summary>
        private bool m_bBlink = false;

        /// <summary>
        /// Enumeration
        /// </summary>
        private VendingStateEnum m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;

        /// <summary>
        /// Vector2 to tell where the Mouse is Located.
        /// </summary>
        private Vector2 m_vecMousePosition = new Vector2(640, 360);

        /// <summary>
        /// Data Structures
        /// </summary>
        private StringBuilder m_sbText = new StringBuilder(200);
        /// <summary>
        /// Actor ids the player still has to press, in order. Index 0 is the next expected press,
        /// and each correct press removes it from the front, so the list empties as the round is
        /// cleared.
        /// </summary>
        private List<int> m_iButtonPressList = new List<int>();

        /// <summary>
        /// Button Press Int
        /// </summary>
        private int m_iButtonPress = 0;

        /// <summary>
        /// Sequence
        /// </summary>
        private int m_iSequence = 0;

        /// <summary>
        /// Stage from the Current Level
        /// </summary>
        private CStage m_pCStage;

        /// <summary>
        /// Mini-Game from the Stage
        /// </summary>
        private CMiniGame m_pCMiniGame;

        /// <summary>
        /// Difficulty
        /// </summary>
        private int m_iLevel = 0;

        /// <summary>
        /// Stores the stage used for drawing and picking, and the mini-game that receives the
        /// result. Both transition times are zero, so the screen switches on at once and ExitScreen
        /// removes it without a fade. Level 1 makes the first round a single flash.
        /// </summary>
        public CVendingMachineScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            // Get Level
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pPlayer = pCLevel.GetPlayer();

            // Is Popup is true
            IsPopup = true;

            // Store References
            m_pCStage = pCStage;
            m_pCMiniGame = pCMiniGame;

            // Difficulty Level.
            m_iLevel = 1;

            // Set Transition Times
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0); 
        }

        /// <summary>
        /// Loads fonts, the gameplay sprite sheet and its source rectangles, and enables the five
        /// actors 151 to 155 so they can be picked at the cursor.
        /// </summary>
        public override void LoadContent()
        {
            // Hack: Create Our Own Dead Zone
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            // Load Fonts
            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            // Load Texture
            m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gameplay);

            // Enable Actors
            for (int i = 151; i < 156; i++)
            {
                // Enabled is set here and cleared again in the Exiting state; the flashing only
                // toggles Visible.
                CModelLocator.GetLevel().FindActor(i).Enabled = true;
            }

            // Create the Source Rectangles
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "xbox - Controller - Button B");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Dot");
            m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Hud - Mouse");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gameplay, "Square");
            
            // Reset Game State to make the game not try to catch up
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Stops the controller rumble for this player when the screen is unloaded.
        /// </summary>
        public override void UnloadContent()
        {
            // Turn off Vibration
            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0.0f, 0.0f);
        }

        /// <summary>
        /// Checks pause, select and cancel in that order and handles only the first that fires; the
        /// thumbstick moves the cursor only in calls where none of them fires. A deflection above
        /// 0.2 moves the cursor by up to 8 pixels per call per axis. Y is subtracted because stick
        /// up is positive while screen Y grows downward. Select is ignored outside WaitingForInput,
        /// so presses during the flashing or the feedback flash are dropped, while cancel works in
        /// any state.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pPlayer = pCLevel.GetPlayer();
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (pCInputState.PauseGame(pPlayerIndex))
            {
                // Pause VoiceOvers and Background Guitar Score
                CAudioRenderer.PauseVoiceOver();

                // Load the Pause Screen
                ScreenManager.AddScreen(new CPauseMenu());
            }
            else if (pCInputState.IsMenuSelect(pPlayerIndex))
            {
                // Picks the stage actor under the cursor; when null comes back, nothing happens.
                if (m_pVendingStateEnum == VendingStateEnum.WaitingForInput)
                {
                    // Perform a Picking Operation
                    CActor pActor = m_pCStage.OnClick(m_vecMousePosition);

                    // Validation Check that we clicked on an Object.
                    if (pActor != null && m_iButtonPressList.Count > 0)
                    {
                        // Maps the actor's name to its id, and an actor with any other name leaves
                        // the state unchanged. The Count check matters because
                        // DisplayButtonPressInitialize reads index 0 of the list.
                        switch (pActor.Name)
                        {
                            case "Red":
                                m_iButtonPress = 151;
                                m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;

                            case "Orange":
                                m_iButtonPress = 152;
                                m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;

                            case "Pink":
                                m_iButtonPress = 153;
                                m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;

                            case "Blue":
                                m_iButtonPress = 154;
                                m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;

                            case "Green":
                                m_iButtonPress = 155;
                                m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressInitialize;
                                break;
                        }
                    }
                }
            }
            else if (pCInputState.IsMenuCancel(pPlayerIndex))
            {
                // Cancel gives up: the mini-game is marked failed, and the Exiting state closes
                // the screen on the next active Update.
                m_pCMiniGame.IsSuccess = false;
                m_pVendingStateEnum = VendingStateEnum.Exiting;
            }
            else
            {
                // Grab the visitors input to move around.
                GamePadThumbSticks tsThumbStick = pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks;

                // X Axis
                if (Math.Abs(tsThumbStick.Left.X) > 0.2f)
                {
                    // Move the Mouse
                    m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8;

                    // Upper Bounds
                    if (m_vecMousePosition.X > 1280 - m_recHandSource.Width)
                        m_vecMousePosition.X = 1280 - m_recHandSource.Width;
                    // Lower Bounds
                    else if (m_vecMousePosition.X < 0)
                        m_vecMousePosition.X = 0;
                }

                // Y Axis
                if (Math.Abs(tsThumbStick.Left.Y) > 0.2f)
                {
                    // Move the Mouse
                    m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * 8;

                    // Upper Bounds
                    if (m_vecMousePosition.Y > 720 - m_recHandSource.Height)
                        m_vecMousePosition.Y = 720 - m_recHandSource.Height;
                    // Lower Bounds
                    else if (m_vecMousePosition.Y < 0)
                        m_vecMousePosition.Y = 0;
                }
            }
        }

        /// <summary>
        /// The base update runs first and sets ScreenState. With a zero TransitionOnTime one step
        /// covers the whole transition, so the screen is Active from its first call. The state
        /// machine then runs only while IsActive holds, so every timer below stops advancing while
        /// another screen has focus and resumes where it left off.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Get Current Level
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pPlayer = pCLevel.GetPlayer();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Check for Validation
            if (IsActive && ScreenState == ScreenState.Active)
            {
                // Each case does one step per call. Initialize states do their one-off work and
                // move on at once, while Process states accumulate ElapsedGameTime until their
                // delay passes.
                switch (m_pVendingStateEnum)
                {
                    // Fades the black overlay out by 1/30 per call, so going from fully dark takes
                    // 30 calls; the pace follows the number of calls, not elapsed time.
                    case VendingStateEnum.TurnLightsOn:
                        m_fLightsAlphaOffset -= 1.0f / 30.0f;

                        if (m_fLightsAlphaOffset <= 0.0f)
                        {
                            m_fLightsAlphaOffset = 0.0f;                           

                            // Move To Next Step
                            m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.ChooseFlashSequenceInitialize:
                        // Brief Delay Before Starting the Mini-Game
                        m_tsButtonPressDelay += pGameTime.ElapsedGameTime;

                        // Strictly more than two seconds of active time must pass before a round's
                        // sequence is drawn, so each round starts after a pause.
                        if (m_tsButtonPressDelay > TimeSpan.FromSeconds(2.0))
                        {
                            m_tsButtonPressDelay = TimeSpan.Zero;

                            // Move On to the Next State
                            m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceProcess;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.ChooseFlashSequenceProcess:
                        {
                            // Draws m_iLevel ids, so the sequence length equals the level; level 3
                            // might give [153, 151, 155], and ids may repeat. m_iSequence is
                            // 1-based: the flash states show the actor at index m_iSequence - 1,
                            // hide it after more than one second, and advance until m_iSequence
                            // passes Count, then wait for input. With three ids, m_iSequence steps
                            // 1, 2, 3 and stops at 4.
                            int iValue = 0;

                            // Clear the Button Press List
                            m_iButtonPressList.Clear();

                            // Set the Random Sequence
                            for (int i = 0; i < m_iLevel; i++)
                            {
                                // The whole sequence is drawn afresh each round rather than
                                // extended. The cast truncates, so each id from 151 to 155 is as
                                // likely as the others.
                                iValue = (int)CRandomUtility.RandomBetween(151, 155.999f);

                                m_iButtonPressList.Add(iValue);
                            }

                            // Move to the Next State
                            m_iSequence = 1;

                            // Timer Delay
                            m_tsButtonPressDelay = TimeSpan.Zero;

                            // Move On to the Next State
                            m_pVendingStateEnum = VendingStateEnum.FlashButtonSequenceInitialize;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.FlashButtonSequenceInitialize:
                        {
                            // Timer Delay
                            m_tsButtonPressDelay = TimeSpan.Zero;

                            // Sound a Tone
                            CAudioRenderer.PlaySound("Keypad.Tone");

                            // Turn On the Ball
                            pCLevel.FindActor(m_iButtonPressList[m_iSequence - 1]).Visible = true;

                            // Move on To the Next Step
                            m_pVendingStateEnum = VendingStateEnum.FlashButtonSequenceProcess;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.FlashButtonSequenceProcess:
                        {
                            // Timer Delay
                            m_tsButtonPressDelay += pGameTime.ElapsedGameTime;

                            // Process Button Flash
                            if (m_tsButtonPressDelay > TimeSpan.FromSeconds(1.0))
                            {
                                // Turn Off the Ball
                                pCLevel.FindActor(m_iButtonPressList[m_iSequence - 1]).Visible = false;

                                // Increment Sequence
                                m_iSequence++;

                                // Check if All Balls have been Flashed
                                if (m_iSequence > m_iButtonPressList.Count)
                                {
                                    // Move On to the Next Phase of the Mini-Game
                                    m_pVendingStateEnum = VendingStateEnum.WaitingForInput;
                                }
                                else
                                {
                                    // Move On to the Next State
                                    m_pVendingStateEnum = VendingStateEnum.FlashButtonSequenceInitialize;
                                }
                            }
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.WaitingForInput:
                        // Readjust Color
                        CActor pActor = m_pCStage.OnClick(m_vecMousePosition);

                        // Turns the cursor black while it is over a pickable actor and white
                        // otherwise; the picking repeats on every active Update while waiting.
                        if (pActor != null)
                        {
                            m_pMouseColor = Color.Black;
                        }
                        else
                        {
                            m_pMouseColor = Color.White;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.DisplayButtonPressInitialize:
                        // Validation 
                        if (m_iButtonPressList[0] == m_iButtonPress)
                        {
                            // Sound a Tone
                            CAudioRenderer.PlaySound("Keypad.Tone");
                        }
                        else
                        {
                            // Sound a Error
                            CAudioRenderer.PlaySound("Alarm.Code.Rejected");
                        }

                        // Turn On the Ball
                        pCLevel.FindActor(m_iButtonPress).Visible = true;

                        // Timer Delay
                        m_tsButtonPressDelay = TimeSpan.Zero;

                        // Move On To the Next Step
                        m_pVendingStateEnum = VendingStateEnum.DisplayButtonPressProcess;
                        // The sound only signals right or wrong. The list is not changed until
                        // ValidatingButtonPress, after the pressed actor has been shown for more
                        // than a second.
                        break;

                    //==============================================================================================
                    case VendingStateEnum.DisplayButtonPressProcess:
                        // Timer Delay
                        m_tsButtonPressDelay += pGameTime.ElapsedGameTime;

                        // Process Button Flash
                        if (m_tsButtonPressDelay > TimeSpan.FromSeconds(1.0))
                        {
                            // Turn Off the Ball
                            pCLevel.FindActor(m_iButtonPress).Visible = false;

                            // Timer Delay
                            m_tsButtonPressDelay = TimeSpan.Zero;

                            // Move On to the Next Phase of the Mini-Game
                            m_pVendingStateEnum = VendingStateEnum.ValidatingButtonPress;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.ValidatingButtonPress:
                        // Ids come only from the five names mapped in HandleInput, so anything
                        // above 155 throws. A correct press with ids still left returns to
                        // WaitingForInput without flashing the sequence again. A wrong press at
                        // any point of any round sets the level back to 1 and starts over with a
                        // new sequence.
                        if (m_iButtonPress > 155)
                        {
                            throw new Exception("Error: Button Exceeds the Maximum!");
                        }

                        // Validation 
                        if (m_iButtonPressList[0] == m_iButtonPress)
                        {
                            // Remove the First Button
                            m_iButtonPressList.RemoveAt(0);

                            // Check Success
                            if (m_iButtonPressList.Count > 0)
                            {
                                // Move on to the Next Check
                                m_pVendingStateEnum = VendingStateEnum.WaitingForInput;
                            }
                            else
                            {
                                // Round cleared. Victory only follows when the round's length has
                                // reached c_iMaximumLedButtons; otherwise the level grows by one
                                // and a fresh random sequence is drawn after the two-second pause.
                                // Clearing level 4 sets level 5, and clearing level 5 wins.
                                if (m_iLevel == c_iMaximumLedButtons)
                                {
                                    // Move On to the Victory Flash
                                    m_pVendingStateEnum = VendingStateEnum.VictoryFlashStart;
                                }
                                else
                                {
                                    // Increase Difficulty Level
                                    m_iLevel += 1;

                                    // Increase Difficulty Level
                                    m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;
                                }
                            }
                        }
                        else
                        {
                            // Adjust the Flow Reset
                            m_iLevel = 1;

                            // Reinitialize the Flashing Sequence
                            m_pVendingStateEnum = VendingStateEnum.ChooseFlashSequenceInitialize;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.VictoryFlashStart:
                        // Plays the accepted sound once; the blinking then runs in
                        // VictoryFlashProcess.
                        m_pVendingStateEnum = VendingStateEnum.VictoryFlashProcess;

                        // Sound a Tone
                        CAudioRenderer.PlaySound("Alarm.Code.Accepted");
                    break;

                    //==============================================================================================
                    case VendingStateEnum.VictoryFlashProcess:
                        // Timer Delay
                        m_tsValidatingTimerDelay += pGameTime.ElapsedGameTime;
                        m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                        // Each time more than 250 ms has built up, the five actors flip between
                        // shown and hidden. The time past 250 ms is dropped when the timer resets,
                        // so each interval runs slightly longer than 250 ms.
                        if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(250d))
                        {
                            if (m_bBlink == true)
                            {
                                for (int i = 151; i < 156; i++)
                                {
                                    pCLevel.FindActor(i).Visible = true;
                                }

                                m_bBlink = false;
                            }
                            else
                            {
                                for (int i = 151; i < 156; i++)
                                {
                                    pCLevel.FindActor(i).Visible = false;
                                }

                                m_bBlink = true;
                            }

                            m_tsBlinkTimerDelay = TimeSpan.Zero;
                        }

                        // The four-second limit counts from the first VictoryFlashProcess call,
                        // independent of the blink timer; success is set before the Exiting state
                        // runs.
                        if (m_tsValidatingTimerDelay > TimeSpan.FromMilliseconds(4000.0f))
                        {
                            m_pCMiniGame.IsSuccess = true;
                            m_pVendingStateEnum = VendingStateEnum.Exiting;
                        }
                    break;

                    //==============================================================================================
                    case VendingStateEnum.TurnLightsOff:
                        // Darkens the screen by raising the overlay alpha 1/30 per call until it
                        // is fully opaque, then exits. Like TurnLightsOn, the pace follows the
                        // call count.
                        m_fLightsAlphaOffset += 1.0f / 30.0f;

                        if (m_fLightsAlphaOffset >= 1.0f)
                        {
                            m_fLightsAlphaOffset = 1.0f;

                            // Close the Game
                            m_pVendingStateEnum = VendingStateEnum.Exiting;
                        }
                        break;

                    //==============================================================================================
                    case VendingStateEnum.Exiting:
                        // Hides and disables all five actors, whichever path led here, so none
                        // stays lit or pickable after the screen closes.
                        for (int i = 151; i < 156; i++)
                        {
                            CModelLocator.GetLevel().FindActor(i).Visible = false;
                            CModelLocator.GetLevel().FindActor(i).Enabled = false;
                        }

                        // Get Item Back
                        pCLevel.IsMiniGameOpen = false;

                        // Close the Game
                        ExitScreen();
                    break;

                    //==============================================================================================
                }
            }
        }

        /// <summary>
        /// Draws the stage through the trailer renderer, then the B-button prompt with its EXIT
        /// label, then the cursor, and last the full-screen black overlay. Because the overlay
        /// comes last, it darkens the cursor and prompt too. Positions are fixed for a 1280 by 720
        /// area.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            // Create Reference
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            // Create Colors
            Color tintColor = new Color(255, 255, 255) * TransitionAlpha;
            Color fourthColor = new Color(255, 255, 255) * TransitionAlpha;
            Color halfColor = new Color(255, 255, 255) * 0.75f;
            // Multiplying a color scales all four channels, so black times m_fLightsAlphaOffset is
            // fully transparent at 0 and solid black at 1.
            Color fadeColor = new Color(0, 0, 0) * m_fLightsAlphaOffset;

            // Get Current Level
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pPlayer = pCLevel.GetPlayer();

            // Draw Trailer
            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, tintColor, m_pCStage, pGameTime);

            // Initialize the Vector
            Vector2 vecLeftColumn = new Vector2();
            Vector2 vecOffset = new Vector2();

            // Draw the Input Text.
            vecLeftColumn.X = 128;
            // Places the button's bottom edge 72 pixels above the bottom of the 720-pixel area.
            vecLeftColumn.Y = 720 - (m_recButtonB.Height + 72);
            pSpriteBatch.Draw(m_pGameplayTexture, vecLeftColumn, m_recButtonB, Color.White);

            // Draw the Text
            vecLeftColumn.X = vecLeftColumn.X + (m_recButtonB.Width + 5);
            // Centres the label vertically against the button: a 48-pixel button with a line
            // spacing of 30 puts the text 9 pixels below the button's top.
            vecLeftColumn.Y = vecLeftColumn.Y + (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

            // Create Offset
            vecOffset.X = -1;
            // A negative origin shifts the drawn text, so the black copy lands one pixel right of
            // and below the white one, giving a drop shadow.
            vecOffset.Y = -1;

            // Draw Shadow
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecLeftColumn, Color.Black, 0.0f, vecOffset, 1.0f, SpriteEffects.None, 0.0f);

            // Draw Text
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecLeftColumn, Color.White);

            // Draw Mouse Position
            pSpriteBatch.Draw(m_pGameplayTexture, m_vecMousePosition, m_recHandSource, m_pMouseColor * TransitionAlpha);

            // Draw Lights Overlay
            pSpriteBatch.Draw(m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, fadeColor);
        }
    }
}
