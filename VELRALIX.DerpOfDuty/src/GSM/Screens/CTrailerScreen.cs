/*
 * Runs one trailer stage as a point-and-click dialogue scene, driven by a stage state machine in
 * Update. The state machine fades in the stage, runs each line's scripted pre-, dialog-, response-
 * and post-commands, shows the line with its answer choices, moves on to the next line or
 * conversation, and finally runs the stage's exit commands and leaves. HandleInput moves a
 * gamepad-driven cursor and picks actors, topics, answers or inventory items. It only changes the
 * state field and the 1-based selection indices, which Update then acts on. Draw reads the same
 * state to decide which overlays, cursor and button hints to show. LoadContent must run before
 * Update or Draw, because it fills the viewport, fonts, textures and the script runner. The script
 * runner receives this screen, so its commands can call back into ChangeLocation, ChangeStage and
 * SetLightsAlpha.
 */
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Text;
using System.Collections.Generic;

using StageType = VELRALIX.DerpOfDuty.Enumerations.StageTypeEnum;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// A game screen that holds the current location, its active stage, the running conversation
    /// and the cursor, and moves between StageStateEnum values once per Update.
    /// </summary>
    public class CTrailerScreen : IGameScreen
    {
        #region Fields

        /// <summary>
        /// Alpha of the full-screen black overlay drawn in DrawDialogText: 1 hides everything drawn
        /// before it, 0 shows it all. It starts at 1 and drops to 0 while entering the stage;
        /// scripts may set it through SetLightsAlpha.
        /// </summary>
        private float m_fLightsAlphaOffset;
        /// <summary>
        /// When true, DrawMessage draws the text in m_sbMessage centred on the screen.
        /// </summary>
        private bool m_bDisplayMessage;
        /// <summary>
        /// Flipped roughly once a second by the timer block at the start of Update.
        /// </summary>
        private bool m_bBlink = false;
        /// <summary>
        /// Current step of the stage state machine. The constructor does not assign it, so it
        /// starts at the enum's default value.
        /// </summary>
        private StageStateEnum m_pStageStateEnum;
        /// <summary>
        /// When set, the pre-line step stops waiting on its commands and jumps straight to
        /// AdvancingDialogue; that step clears the flag again.
        /// </summary>
        private bool m_bAdvanceDialogue;
        private Vector2 m_vecOffset = new Vector2();
        private Vector2 m_vecPosition = new Vector2();
        private Vector2 m_vecDebugPosition = new Vector2();
        private Vector2 m_vecOrigin = new Vector2();
        private Vector2 m_vecOverlayPosition = new Vector2();
        private ContentManager m_pContentManager;
        private Effect m_pLinearBurn;
        private SpriteFont m_pMoire24SpriteFont;
        private SpriteFont m_pMoireExtraBold36SpriteFont;
        private PlayerIndex m_pPlayerIndex;
        private GraphicsDevice m_pGraphicsDevice;
        private Texture2D m_pTrailerTexture;
        private Texture2D m_pGuiTexture;
        private Rectangle m_recAnswerOverlay = new Rectangle();
        private Rectangle m_recEmptyRadioButton = new Rectangle();
        private Rectangle m_recFilledRadioButton = new Rectangle();
        private Rectangle m_recLightsOverlay = new Rectangle();
        private Rectangle m_recMouse = new Rectangle();
        private Rectangle m_recDotSource = new Rectangle();
        /// <summary>
        /// Five frames of the large sheep avatar, looked up by name in LoadContent.
        /// </summary>
        private Rectangle[] m_recSheepSprite = new Rectangle[5];
        private Rectangle m_recButtonB = new Rectangle();
        private Rectangle m_recButtonY = new Rectangle();
        private Rectangle m_recScreen = new Rectangle();
        /// <summary>
        /// Reused builders, so the hint labels and messages do not allocate a new string each
        /// frame.
        /// </summary>
        private StringBuilder m_sbText = new StringBuilder(200);
        private StringBuilder m_sbMessage = new StringBuilder(200);
        /// <summary>
        /// Holds the current line's text after line breaks are inserted for a 930 pixel width; it
        /// is rebuilt each time a non-silent line is shown.
        /// </summary>
        private StringBuilder m_sbParsedLine = new StringBuilder(300);
        private CStage m_pCStage;
        /// <summary>
        /// Stage captured when exit commands start; LeavingStage reads its ExitToMap flag.
        /// </summary>
        private CStage m_pCExitFromStage;
        private CLocation m_pCLocation;
        private CConversation m_pCConversation;
        private CSheep m_pCSheep = new CSheep();
        /// <summary>
        /// Topics found for the last actor the player used; m_iSelectedConversation indexes it
        /// starting at 1.
        /// </summary>
        private List<CConversation> m_pCConversationList;
        /// <summary>
        /// Command list copied from the stage's ScriptCommandList when exiting begins, then run one
        /// command at a time.
        /// </summary>
        private List<CCommand> m_pCOnExitCommandList = new List<CCommand>();
        /// <summary>
        /// 1-based index into the current line's AnswerList, so every lookup subtracts 1; it is
        /// clamped to 1..Count by HandleInput.
        /// </summary>
        private int m_iAnswer = 1;
        /// <summary>
        /// 1-based index into m_pCConversationList; it is set back to 1 whenever the topic list is
        /// opened.
        /// </summary>
        private int m_iSelectedConversation = 1;
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        /// <summary>
        /// Time gathered in AdvancingDialogue; the next line or conversation is chosen only after
        /// it passes 300 ms.
        /// </summary>
        private TimeSpan m_tsCommandDelay = TimeSpan.Zero;
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Time since the blink flag last flipped; it is reset to zero at each flip.
        /// </summary>
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
        private Color m_pMouseColor = Color.White;
        /// <summary>
        /// Cursor position in a 1280 by 720 space; it starts at the centre and is clamped so the
        /// cursor sprite stays on screen.
        /// </summary>
        private Vector2 m_vecMousePosition = new Vector2(640f, 360f);
        /// <summary>
        /// Runs script commands; it is created in LoadContent and is given this screen on each
        /// call.
        /// </summary>
        private CScriptActions m_pCScriptActions;
        private Viewport m_pViewport;
        /// <summary>
        /// Chooses the particle effect added while the level's EnableExplosion flag is set; left
        /// unassigned, it holds Explosions, the enum's first member.
        /// </summary>
        private State m_pCurrentState;

        /// <summary>
        /// Particle modes: Explosions adds one burst, SmokePlume adds smoke every frame.
        /// </summary>
        private enum State
        {
            Explosions,
            SmokePlume
        }

        #endregion Fields

        #region Construction

        /// <summary>
        /// Binds the screen to a location and its active stage, starts with the lights fully dark,
        /// and gives zero transition times so the screen shows at once. It also hands the starting
        /// cursor position to the player and fetches the player index.
        /// </summary>
        public CTrailerScreen(CLocation pCLocation)
        {
            CLevel pCLevel = CModelLocator.GetLevel();

            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);

            m_pCLocation = pCLocation;
            m_pCStage = pCLocation.GetActiveStage();
            m_fLightsAlphaOffset = 1.0f;

            // TransitionOnTime was set to zero just above, so this branch is always taken and the
            // screen starts fully transitioned.
            if (TransitionOnTime == TimeSpan.Zero)
            {
                TransitionPosition = 0.0f;
            }

            // Keeps the player's stored cursor position in step with this screen's start value.
            pCLevel.GetPlayer().MousePosition = m_vecMousePosition;
            m_pCSheep.Initialize();
            m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
        }

        #endregion Construction

        #region Methods

        /// <summary>
        /// Gathers everything Draw and Update need: the content manager, viewport sizes, fonts, the
        /// stage background, named GUI sprite rectangles, the LinearBurn effect and the script
        /// runner.
        /// </summary>
        public override void LoadContent()
        {
            // Creating the manager only when it is missing lets LoadContent run again without
            // leaving a second manager behind.
            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // Draw and the message helpers read this cached viewport, so they depend on
            // LoadContent having run.
            m_pViewport = ScreenManager.GraphicsDevice.Viewport;
            m_vecDebugPosition.X = m_pViewport.Width * 0.1f;
            m_vecDebugPosition.Y = m_pViewport.Height * 0.1f;

            // Covers the whole viewport; the light overlays stretch the "Square" sprite across it.
            m_recScreen = new Rectangle(0, 0, m_pViewport.Width, m_pViewport.Height);
            m_pGraphicsDevice = ScreenManager.GraphicsDevice;

            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            // The background is chosen by stage type; ChangeLocation and ChangeStage load it again
            // when the stage changes.
            m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(m_pCStage.StageType);
            m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);

            // Every GUI element is a source rectangle on the one Gui sprite sheet, found by its
            // name.
            m_recAnswerOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Overlay - Black");
            m_recEmptyRadioButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Radio Button - Empty");
            m_recFilledRadioButton = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Radio Button - Filled");
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Square");
            m_recMouse = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Hud - Mouse");
            m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button B");
            m_recButtonY = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "xbox - Controller - Button Y");
            m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Dot");

            m_recSheepSprite[0] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Avatar-BigSheepRight");
            m_recSheepSprite[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Avatar-BigSheepRight01");
            m_recSheepSprite[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Avatar-BigSheepRight02");
            m_recSheepSprite[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Avatar-BigSheepRight03");
            m_recSheepSprite[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Avatar-BigSheepRight04");

            // The effect loads through this screen's own content manager, so UnloadContent
            // releases it.
            m_pLinearBurn = m_pContentManager.Load<Effect>("LinearBurn");
            // The script runner needs the screen manager before Update can hand commands to it.
            m_pCScriptActions = new CScriptActions();
            m_pCScriptActions.Initialize(ScreenManager);

            // XNA's ResetElapsedTime keeps the time spent loading from showing up as one long
            // first frame, which would otherwise jump the blink, delay and particle timers.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Stops controller vibration left on by scripts, then releases everything loaded through
        /// this screen's content manager.
        /// </summary>
        public override void UnloadContent()
        {
            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0f, 0f);
            m_pContentManager.Unload();
        }

        /// <summary>
        /// Reads input for the current state only: pause is checked first, and then exactly one
        /// branch runs for topic, answer or cursor input. In all other states, input other than
        /// pause is ignored.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            CLocation pCLocation = pCPlayer.Location;
            CActor pCActor = null;
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            #region Window - PauseGame

            // Pausing pauses the voice-over and sounds and stacks the pause menu; the return keeps
            // this frame's input from also moving the cursor or picking anything.
            if (pCInputState.PauseGame(pPlayerIndex))
            {
                CAudioRenderer.PauseVoiceOver();
                CAudioRenderer.PauseSounds(true);

                ScreenManager.AddScreen(new CPauseMenu());
                return;
            }

            #endregion Window - PauseGame

            if (m_pStageStateEnum == StageStateEnum.WaitingForConversationInput)
            {
                #region Conversation Control

                // Down moves the topic selection one row without wrapping: with 3 topics and row 3
                // selected, it becomes 4 and is clamped back to 3.
                if (pCInputState.IsMenuDown(pPlayerIndex) && m_pCConversationList != null && m_pCConversationList.Count > 0)
                {
                    m_iSelectedConversation++;

                    if (m_iSelectedConversation > m_pCConversationList.Count)
                    {
                        m_iSelectedConversation = m_pCConversationList.Count;
                    }
                }
                else if (pCInputState.IsMenuUp(pPlayerIndex) && m_pCConversationList != null && m_pCConversationList.Count > 0)
                {
                    // Up stops at the first row: 1 becomes 0 and is raised back to 1.
                    m_iSelectedConversation--;

                    if (m_iSelectedConversation <= 0)
                    {
                        m_iSelectedConversation = 1;
                    }
                }
                else if (pCInputState.IsMenuSelect(pPlayerIndex))
                {
                    // The chosen topic becomes the running conversation, and Update starts its
                    // current line's pre-commands on the next frame.
                    m_pCConversation = m_pCConversationList[m_iSelectedConversation - 1];
                    m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                }
                else if (pCInputState.IsMenuCancel(pPlayerIndex))
                {
                    // Leaving the topic list goes back to the free cursor without starting any
                    // conversation.
                    m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                }

                #endregion Conversation Control
            }
            else if (m_pStageStateEnum == StageStateEnum.WaitingForAnswerInput)
            {
                #region Answer Control

                // Answer rows use the same clamped 1-based movement as topics, based on the
                // current line's AnswerList.
                if (pCInputState.IsMenuDown(pPlayerIndex) && m_pCConversation.GetCurrentLine().AnswerList != null && m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                {
                    m_iAnswer++;

                    if (m_iAnswer > m_pCConversation.GetCurrentLine().AnswerList.Count)
                    {
                        m_iAnswer = m_pCConversation.GetCurrentLine().AnswerList.Count;
                    }
                }
                else if (pCInputState.IsMenuUp(pPlayerIndex) && m_pCConversation.GetCurrentLine().AnswerList != null && m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                {
                    m_iAnswer--;

                    if (m_iAnswer <= 0)
                    {
                        m_iAnswer = 1;
                    }
                }
                else if (pCInputState.IsMenuSelect(pPlayerIndex))
                {
                    // Before moving on, the chosen answer's commands are marked not complete so
                    // they run afresh in ExecutingResponseCommands. Then the branch is queued: the
                    // answer's next line wins over its next conversation, and if both are zero,
                    // both queues are cleared. A line without answers queues nothing here.
                    if (m_pCConversation.GetCurrentLine().AnswerList != null && m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                    {
                        foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                        {
                            pCCommand.SetComplete(false);
                        }

                        if (m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID > 0)
                        {
                            m_pCConversation.QueueNextLine(m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID);
                            m_pCConversation.QueueNextConversation(0);
                        }
                        else if (m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextConversationOID > 0)
                        {
                            m_pCConversation.QueueNextLine(0);
                            m_pCConversation.QueueNextConversation(m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextConversationOID);
                        }
                        else
                        {
                            m_pCConversation.QueueNextLine(0);
                            m_pCConversation.QueueNextConversation(0);
                        }
                    }

                    // Select always moves to response commands, even when the line has no answers.
                    m_pStageStateEnum = StageStateEnum.ExecutingResponseCommands;
                }
                else if (m_pCConversation.GetCurrentLine().FastForwardLineOID > 0
                    && pCInputState.IsNewButtonPress(Buttons.Y))
                {
                    // With answers present, skipping acts like selecting the highlighted answer,
                    // with the same reset and queue order.
                    if (m_pCConversation.GetCurrentLine().AnswerList != null && m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                    {
                        foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                        {
                            pCCommand.SetComplete(false);
                        }

                        if (m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID > 0)
                        {
                            m_pCConversation.QueueNextLine(m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID);
                            m_pCConversation.QueueNextConversation(0);
                        }
                        else if (m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextConversationOID > 0)
                        {
                            m_pCConversation.QueueNextLine(0);
                            m_pCConversation.QueueNextConversation(m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextConversationOID);
                        }
                        else
                        {
                            m_pCConversation.QueueNextLine(0);
                            m_pCConversation.QueueNextConversation(0);
                        }
                    }
                    else
                    {
                        // Without answers, the skip queues the line's fast-forward target as the
                        // next line.
                        m_pCConversation.QueueNextLine(m_pCConversation.GetCurrentLine().FastForwardLineOID);
                        m_pCConversation.QueueNextConversation(0);
                    }

                    m_pStageStateEnum = StageStateEnum.ExecutingResponseCommands;
                }

                #endregion Answer Control
            }
            else if (m_pStageStateEnum == StageStateEnum.WaitingForMouseInput || m_pStageStateEnum == StageStateEnum.WaitingForUseMouseInput)
            {
                #region Get Actor

                // Select picks the actor under the cursor. A person with topics opens the topic
                // list, while anything else with conversations runs its first one directly. No
                // actor, a null list or an empty list leaves the state unchanged.
                if (m_pStageStateEnum == StageStateEnum.WaitingForMouseInput)
                {
                    if (pCInputState.IsMenuSelect(pPlayerIndex))
                    {
                        pCActor = m_pCStage.OnClick(m_vecMousePosition);

                        if (pCActor != null)
                        {
                            m_pCConversationList = pCLevel.FindConversationList(pCActor, false);

                            if (m_pCConversationList != null)
                            {
                                if (m_pCConversationList.Count > 0 && pCActor.IsPerson == true)
                                {
                                    m_iSelectedConversation = 1;
                                    m_pStageStateEnum = StageStateEnum.SelectConversation;
                                }
                                else if (m_pCConversationList.Count > 0)
                                {
                                    m_pCConversation = m_pCConversationList[0];
                                    m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                                }
                            }
                        }
                    }
                    else if (pCInputState.IsMenuCancel(pPlayerIndex))
                    {
                        // Cancel starts leaving only when the stage's exit is not locked.
                        if (m_pCStage.ExitLocked == false)
                        {
                            m_pStageStateEnum = StageStateEnum.InitializingOnExitCommands;
                        }
                    }
                    else if (pCInputState.IsNewButtonPress(Buttons.Y, pPlayerIndex))
                    {
                        // Y sets the level's inventory flag and stacks the inventory screen;
                        // WaitingForInventoryScreen then polls that flag each Update until it
                        // clears.
                        pCLevel.IsInventoryOpen = true;
                        m_pStageStateEnum = StageStateEnum.WaitingForInventoryScreen;
                        ScreenManager.AddScreen(new CInventoryScreen(true));
                    }
                }
                else if (m_pStageStateEnum == StageStateEnum.WaitingForUseMouseInput)
                {
                    // In item-use mode, select looks for a conversation that pairs the clicked
                    // actor with the selected item's actor; only a match starts it.
                    if (pCInputState.IsMenuSelect(pPlayerIndex))
                    {
                        pCActor = m_pCStage.OnClick(m_vecMousePosition);

                        if (pCActor != null)
                        {
                            CConversation pCConversation = pCLevel.FindUseConversation(pCActor, pCLevel.SelectedItem.Actor, false);

                            if (pCConversation != null)
                            {
                                m_pCConversation = pCConversation;
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                        }
                    }
                    else if (pCInputState.IsMenuCancel(pPlayerIndex))
                    {
                        // Cancel drops the selected item and returns to plain cursor mode.
                        pCLevel.SelectedItem = null;
                        m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                    }
                }

                #endregion Get Actor

                #region Move Mouse

                // The cursor moves while in either cursor mode, even on a frame where a click
                // above has just changed the state. A stick value past 0.2 moves it up to 8 pixels
                // per frame. For example, X at 1270 with a 32 pixel cursor and a full push right
                // gives 1278, which is clamped to 1248.
                if (Math.Abs(pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X) > 0.2f)
                {
                    m_vecMousePosition.X += ((pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8));

                    if (m_vecMousePosition.X > 1280 - m_recMouse.Width)
                    {
                        m_vecMousePosition.X = 1280 - m_recMouse.Width;
                    }
                    else if (m_vecMousePosition.X < 0)
                    {
                        m_vecMousePosition.X = 0;
                    }
                }

                // Stick Y grows upward while screen Y grows downward, so the value is subtracted;
                // the clamp keeps the cursor sprite above the 720 pixel bottom.
                if (Math.Abs(pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y) > 0.2f)
                {
                    m_vecMousePosition.Y -= ((pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * 8));

                    if (m_vecMousePosition.Y > 720 - m_recMouse.Height)
                    {
                        m_vecMousePosition.Y = 720 - m_recMouse.Height;
                    }
                    else if (m_vecMousePosition.Y < 0)
                    {
                        m_vecMousePosition.Y = 0;
                    }
                }

                #endregion Move Mouse
            }
        }

        //--------------------------------------------------
        //	OnCancel()
        //--------------------------------------------------
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        //--------------------------------------------------
        //	OnCancel()
        //--------------------------------------------------
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }

        public Vector2 MousePosition
        {
            get { return m_vecMousePosition; }
            set { m_vecMousePosition = value; }
        }

        public CConversation GetActiveConversation()
        {
            return m_pCConversation;
        }

        public void ChangeLocation(CLocation pCLocation)
        {
            m_pCLocation = pCLocation;
            m_pCStage = pCLocation.GetActiveStage();
            m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(m_pCStage.StageType);
        }

        public void ChangeStage(CLocation pCLocation)
        {
            if (m_pCLocation.OID == pCLocation.OID)
            {
                m_pCStage = pCLocation.GetActiveStage();
                m_pTrailerTexture = CViewLocator.GetTextureFactory().GetTexture(m_pCStage.StageType);
            }
        }

        public void SetLightsAlpha(float fLightsAlpha)
        {
            m_fLightsAlphaOffset = fLightsAlpha;
        }

        public float GetLightsAlpha()
        {
            return m_fLightsAlphaOffset;
        }

        /// <summary>
        /// Advances timers and music, then runs one step of the stage state machine and adds
        /// particles. Everything after base.Update happens only while this screen is active and not
        /// covered, so a stacked pause or inventory screen freezes the state machine.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            bool bIsCommandComplete = true;

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (this.IsActive == true && this.ScreenState == ScreenState.Active)
            {
                #region Timers - Delays

                // The blink flag flips once more than 1000 ms has gathered, and the timer then
                // restarts from zero.
                m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(1000))
                {
                    if (m_bBlink == true)
                    {
                        m_bBlink = false;
                    }
                    else
                    {
                        m_bBlink = true;
                    }

                    m_tsBlinkTimerDelay = TimeSpan.Zero;
                }

                #endregion Timers - Delays

                // Restarts the stage's music while in the trailer if music is allowed, enabled and
                // this track is not already playing.
                if (pCLevel.InTrailer && pCLevel.AllowMusicToChange && CAudioRenderer.IsMusicEnabled() && CAudioRenderer.IsMusicPlaying(m_pCStage.MusicName) == false)
                {
                    CAudioRenderer.PlayXactMusic(m_pCStage.MusicName, m_pCStage.MusicVolume);
                }

                #region Switch - Stage State

                switch (m_pStageStateEnum)
                {
                    // Entering fades the black overlay by 1/30 per Update, so it goes from 1 to 0
                    // in 30 Updates. The first conversation starts only after the overlay is clear
                    // and the door sound has ended, or at once when the stage plays no entry
                    // sound.
                    case StageStateEnum.EnteringStage:

                        pCLevel.AllowMusicToChange = true;

                        m_fLightsAlphaOffset -= 1.0f / 30;

                        // Repeated subtraction of 1/30 need not land exactly on zero, so the clamp
                        // makes the == 0 test below reliable.
                        if (m_fLightsAlphaOffset <= 0.0f)
                        {
                            m_fLightsAlphaOffset = 0.0f;
                        }

                        if (CAudioRenderer.IsSoundPlaying("Door.Opens.And.Shuts") == false || m_pCStage.PlayEntrySound == false)
                        {
                            if (m_fLightsAlphaOffset == 0.0f)
                            {
                                // The stage's opening conversation is looked up by stage type; a
                                // null result makes the pre-line step fall back to cursor mode.
                                m_pCConversation = pCLevel.FindConversation(m_pCStage.StageType, false);
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                        }

                        break;

                    // Lasts one Update: the topic list is drawn once without its Exit hint before
                    // input is accepted.
                    case StageStateEnum.SelectConversation:
                        {
                            m_pStageStateEnum = StageStateEnum.WaitingForConversationInput;
                            break;
                        }
                    case StageStateEnum.ExecutingPreLineCommands:
                        {
                            #region Pre-Commands

                            // Pre-commands run one list at a time: the first incomplete command
                            // hands the whole list to the script runner, and the step waits for a
                            // later Update. Once all are complete, the player has left the
                            // trailer, or the advance flag is set, every flag is reset so the line
                            // can run again on a later visit.
                            if (m_pCConversation != null)
                            {
                                foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PreCommandList)
                                {
                                    if (pCCommand.IsComplete() == false)
                                    {
                                        bIsCommandComplete = false;
                                        m_pCScriptActions.Update(pGameTime, m_pCConversation.GetCurrentLine().PreCommandList, this);
                                        break;
                                    }
                                }

                                if (bIsCommandComplete == true || pCLevel.InTrailer == false || m_bAdvanceDialogue)
                                {
                                    foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PreCommandList)
                                    {
                                        pCCommand.SetComplete(false);
                                    }

                                    if (pCLevel.InTrailer)
                                    {
                                        if (!m_bAdvanceDialogue)
                                        {
                                            // A silent line skips display and the answer wait and
                                            // goes straight to response commands.
                                            if (m_pCConversation.GetCurrentLine().Silent)
                                            {
                                                m_pStageStateEnum = StageStateEnum.ExecutingResponseCommands;
                                            }
                                            else
                                            {
                                                // The builder is emptied first, so only the current
                                                // line's wrapped text remains.
                                                m_sbParsedLine.Length = 0;
                                                m_sbParsedLine.Append(CFormatText.AddLineBreaks(m_pMoire24SpriteFont, m_pCConversation.GetCurrentLine().Text, 930));
                                                m_pStageStateEnum = StageStateEnum.DisplayingLine;
                                            }
                                        }
                                        else
                                        {
                                            m_bAdvanceDialogue = false;
                                            m_pStageStateEnum = StageStateEnum.AdvancingDialogue;
                                        }

                                    }
                                    else
                                    {
                                        // A pre-command that took the player out of the trailer
                                        // ends the stage at once.
                                        m_pStageStateEnum = StageStateEnum.LeavingStage;
                                    }
                                }
                            }
                            else
                            {
                                // With no conversation to run, the player gets the free cursor.
                                m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                            }

                            #endregion Pre-Commands
                        }
                        break;

                    case StageStateEnum.DisplayingLine:
                        {
                            // Voice-over volume is stored as a percentage: a stored 80 plays at
                            // 0.8.
                            if (m_pCConversation.GetCurrentLine().VoiceOverFileName != string.Empty)
                            {
                                CAudioRenderer.PlayVoiceOver(m_pCConversation.GetCurrentLine().VoiceOverFileName, m_pCConversation.GetCurrentLine().VoiceOverVolume * 0.01f);
                            }

                            // Lasts one Update: the line's voice-over starts, then the screen
                            // waits for an answer from HandleInput.
                            m_pStageStateEnum = StageStateEnum.WaitingForAnswerInput;
                            break;
                        }
                    case StageStateEnum.WaitingForAnswerInput:
                        #region Waiting For Answer

                        // The line's dialog commands keep running while the answer is awaited; the
                        // state changes only through HandleInput.
                        foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().DialogCommandList)
                        {
                            if (pCCommand.IsComplete() == false)
                            {
                                bIsCommandComplete = false;
                                m_pCScriptActions.Update(pGameTime, m_pCConversation.GetCurrentLine().DialogCommandList, this);
                                break;
                            }
                        }

                        #endregion Waiting For Answer
                        break;
                    // Stops the voice-over and resets the line's dialog commands. It then runs the
                    // chosen answer's commands one at a time, using the runner overload that takes
                    // the current command, before the post-commands run.
                    case StageStateEnum.ExecutingResponseCommands:
                        {
                            CAudioRenderer.StopVoiceOver();

                            foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().DialogCommandList)
                            {
                                pCCommand.SetComplete(false);
                            }

                            #region Queue Response Next Line/Conversation

                            // The answer index is only used when the line has answers; a line
                            // without them goes straight to post-commands.
                            if (m_pCConversation.GetCurrentLine().AnswerList != null && m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                            {
                                foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                                {
                                    if (pCCommand.IsComplete() == false)
                                    {
                                        bIsCommandComplete = false;
                                        m_pCScriptActions.Update(pGameTime, pCCommand, m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList, this);
                                        break;
                                    }
                                }

                                // As with pre-commands, leaving the trailer cuts the answer's
                                // remaining commands short and goes straight to LeavingStage.
                                if (bIsCommandComplete == true || pCLevel.InTrailer == false)
                                {
                                    foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].CommandList)
                                    {
                                        pCCommand.SetComplete(false);
                                    }

                                    if (pCLevel.InTrailer)
                                    {
                                        m_pStageStateEnum = StageStateEnum.ExecutingPostLineCommands;
                                    }
                                    else
                                    {
                                        m_pStageStateEnum = StageStateEnum.LeavingStage;
                                    }
                                }
                            }
                            else
                            {
                                m_pStageStateEnum = StageStateEnum.ExecutingPostLineCommands;
                            }

                            #endregion Queue Response Next Line/Conversation
                        }
                        break;
                    // Post-commands use the same run-until-complete, reset-then-advance pattern,
                    // then move to AdvancingDialogue, or to LeavingStage if the player left the
                    // trailer.
                    case StageStateEnum.ExecutingPostLineCommands:
                        #region Post Commands

                        foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PostCommandList)
                        {
                            if (pCCommand.IsComplete() == false)
                            {
                                bIsCommandComplete = false;
                                m_pCScriptActions.Update(pGameTime, pCCommand, m_pCConversation.GetCurrentLine().PostCommandList, this);
                                break;
                            }
                        }

                        if (bIsCommandComplete == true || pCLevel.InTrailer == false)
                        {
                            foreach (CCommand pCCommand in m_pCConversation.GetCurrentLine().PostCommandList)
                            {
                                pCCommand.SetComplete(false);
                            }

                            if (pCLevel.InTrailer)
                            {
                                m_pStageStateEnum = StageStateEnum.AdvancingDialogue;
                            }
                            else
                            {
                                m_pStageStateEnum = StageStateEnum.LeavingStage;
                            }
                        }
                        #endregion Post Commands
                        break;

                    case StageStateEnum.AdvancingDialogue:
                        #region Advancing Dialog

                        // Nothing advances until more than 300 ms has gathered in this state,
                        // which spaces one line from the next.
                        m_tsCommandDelay += pGameTime.ElapsedGameTime;

                        if (m_tsCommandDelay > TimeSpan.FromMilliseconds(300))
                        {
                            m_tsCommandDelay = TimeSpan.Zero;

                            // The conversation moves on inside itself when the line names a next
                            // line, or when a command override is on and gives its own next line.
                            if (m_pCConversation.GetCurrentLine().NextLineOID > 0 || (m_pCConversation.GetCurrentLine().CommandOverrideNextLineOID > 0 && m_pCConversation.GetCurrentLine().CommandOverride))
                            {
                                m_pCConversation.NextLine();
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                            else if (m_pCConversation.GetCurrentLine().NextConversationOID > 0)
                            {
                                // The next conversation's id is read while the old conversation
                                // still holds this line; Reset is called before the switch.
                                int iNextConversationOID = m_pCConversation.GetCurrentLine().NextConversationOID;

                                m_pCConversation.Reset();
                                // If the id finds no conversation, the pre-line step receives null
                                // and falls back to cursor mode.
                                m_pCConversation = pCLevel.GetConversation(iNextConversationOID);
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }
                            else
                            {
                                // At the end of a conversation, the checks run in order: auto exit
                                // starts the exit commands, an item use drops the item, a leavable
                                // conversation frees the cursor, and otherwise the same actor's
                                // topics reopen when that actor is a person with topics.
                                if (m_pCConversation.AutoExitEnabled)
                                {
                                    m_pStageStateEnum = StageStateEnum.InitializingOnExitCommands;
                                }
                                else if (pCLevel.SelectedItem != null)
                                {
                                    pCLevel.SelectedItem = null;
                                    m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                }
                                else if(m_pCConversation.LeaveConversationEnabled)
                                {
                                    m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                }
                                else
                                {
                                    m_pCConversationList = pCLevel.FindConversationList(m_pCConversation.Actor, false);

                                    if (m_pCConversationList != null && m_pCConversationList.Count > 0 && m_pCConversation.Actor != null && m_pCConversation.Actor.IsPerson == true)
                                    {
                                        m_iSelectedConversation = 1;
                                        m_pStageStateEnum = StageStateEnum.SelectConversation;
                                    }
                                    else
                                    {
                                        m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                    }
                                }

                                // Every end-of-conversation branch resets and drops the
                                // conversation, so the next pick starts from its first line.
                                m_pCConversation.Reset();
                                m_pCConversation = null;
                            }

                            // The answer choice goes back to the first entry for the next line,
                            // once the 300 ms delay has passed.
                            m_iAnswer = 1;
                        }

                        #endregion Advancing Dialog
                        break;

                    // Each Update, the cursor turns black over something clickable and white
                    // elsewhere.
                    case StageStateEnum.WaitingForMouseInput:
                        {
                            #region Mouse Input

                            if (m_pCStage.OnHover(m_vecMousePosition))
                            {
                                m_pMouseColor = Color.Black;
                            }
                            else
                            {
                                m_pMouseColor = Color.White;
                            }

                            #endregion Mouse Input
                            break;
                        }

                    case StageStateEnum.WaitingForInventoryScreen:
                        {
                            // Waits until the inventory screen clears the level's flag; a chosen
                            // item switches to item-use mode.
                            if (pCLevel.IsInventoryOpen == false)
                            {
                                if (pCLevel.SelectedItem != null)
                                {
                                    m_pStageStateEnum = StageStateEnum.WaitingForUseMouseInput;
                                }
                                else
                                {
                                    m_pStageStateEnum = StageStateEnum.WaitingForMouseInput;
                                }
                            }
                            break;
                        }
                    case StageStateEnum.WaitingForUseMouseInput:
                        {

                            #region Waiting For Use Mouse Input

                            // Item-use mode tests the actor under the cursor every Update and
                            // turns the cursor green where a use conversation exists for that
                            // actor and the selected item.
                            CActor pCActor = m_pCStage.OnClick(m_vecMousePosition);
                            m_pMouseColor = Color.White;

                            if (pCActor != null)
                            {
                                if (pCLevel.FindUseConversation(pCActor, pCLevel.SelectedItem.Actor, false) != null)
                                {
                                    m_pMouseColor = Color.Green;
                                }
                            }

                            #endregion Waiting For Use Mouse Input
                            break;
                        }

                    case StageStateEnum.InitializingOnExitCommands:
                        {
                            #region Exit Trailer

                            // Both the exit command list and the stage are captured here, so
                            // LeavingStage still sees this stage even if an exit command changes
                            // the stage.
                            m_pCOnExitCommandList = m_pCStage.ScriptCommandList;
                            m_pCExitFromStage = m_pCStage;

                            m_pStageStateEnum = StageStateEnum.ExecutingOnExitCommands;

                            #endregion Exit Trailer
                            break;
                        }
                    case StageStateEnum.ExecutingOnExitCommands:
                        {
                            #region On-Exit-Commands

                            // The flag is set again here because the earlier cases that clear it
                            // do not share this path.
                            bIsCommandComplete = true;
                            foreach (CCommand pCCommand in m_pCOnExitCommandList)
                            {
                                if (pCCommand.IsComplete() == false)
                                {
                                    bIsCommandComplete = false;
                                    m_pCScriptActions.Update(pGameTime, pCCommand, m_pCOnExitCommandList, this);
                                    break;
                                }
                            }

                            if (bIsCommandComplete == true || pCLevel.InTrailer == false)
                            {
                                foreach (CCommand pCCommand in m_pCOnExitCommandList)
                                {
                                    pCCommand.SetComplete(false);
                                }

                                m_pStageStateEnum = StageStateEnum.LeavingStage;
                            }

                            #endregion On-Exit-Commands
                            break;
                        }
                    case StageStateEnum.LeavingStage:
                        {
                            #region Leaving this Trailer

                            // A command that took the player out of the trailer leaves for the
                            // map. Otherwise whether to leave is taken from the stage captured on
                            // exit, not the current one, so a stage change made by an exit command
                            // does not alter that choice.
                            if (pCLevel.InTrailer == false || m_pCExitFromStage.ExitToMap)
                            {
                                pCLevel.InTrailer = false;
                                ExitScreen();
                            }
                            else
                            {
                                // Staying in the trailer restarts the current stage's conversation
                                // by stage type, which suits a stage that an exit command has just
                                // changed.
                                m_pCConversation = pCLevel.FindConversation(m_pCStage.StageType, false);
                                m_pStageStateEnum = StageStateEnum.ExecutingPreLineCommands;
                            }

                            #endregion Leaving this Trailer
                            break;
                        }
                }

                #endregion Switch - Stage State


                #region Smoke

                // Smoke is added in proportion to the frame's elapsed seconds, so its density does
                // not depend on the frame rate.
                float elapsedTime = (float)pGameTime.ElapsedGameTime.TotalSeconds;
                if (pCLevel.EnableExplosion)
                {
                    switch(m_pCurrentState)
                    {
                        case State.SmokePlume:
                            {
                                CViewLocator.GetParticleRenderer().AddSmokePlumeParticles(elapsedTime);
                                break;
                            }
                        // Explosions fire once: the level flag is cleared right after the burst is
                        // added.
                        case State.Explosions:
                        {
                            CViewLocator.GetParticleRenderer().AddLargeExplosions();
                            pCLevel.EnableExplosion = false;
                            break;
                        }
                    }

                }

                #endregion Smoke
            }
        }


        /// <summary>
        /// Draws the stage and its overlays in layers. The shared position and origin vectors are
        /// overwritten before each element, so none of them keeps a value between draws.
        /// </summary>
        public override void Draw(GameTime pGameTime)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            m_vecPosition.X = m_pViewport.Width *0.5f;
            m_vecPosition.Y = m_pViewport.Height *0.5f;

            // Draw order matters: trailer, static, topic list, white light, black lights fade,
            // dialogue, stage messages, centred message and finally the cursor and button hints on
            // top.
            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, Color.White * TransitionAlpha, m_pCStage, pGameTime);

            // The static overlay is drawn over the trailer only while the level asks for it.
            if (pCLevel.IsStaticVisible == true)
            {
                CViewLocator.GetTrailerRenderer().DrawStatic(pSpriteBatch, Color.White * TransitionAlpha);
            }

            // The topic list is drawn before the black lights overlay, so a dark stage also
            // darkens it.
            DrawConversationList(pGameTime);

            #region Overlay Lights

            if (pCLevel.EnableWhiteLight == true)
            {
                // The white light stretches the "Square" sprite over the whole screen at full
                // opacity.
                pSpriteBatch.Draw(m_pGuiTexture, m_recScreen, m_recLightsOverlay, Color.White);
            }

            #endregion Overlay Lights
            DrawDialogText(pGameTime);

            DrawStageMessages(pGameTime);

            DrawMessage(pGameTime);

            // The cursor and the Exit and Inventory hints appear only in plain cursor mode.
            if (m_pStageStateEnum == StageStateEnum.WaitingForMouseInput)
            {

                pSpriteBatch.Draw(m_pGuiTexture, m_vecMousePosition, m_recMouse, m_pMouseColor * TransitionAlpha);

                if (m_pCStage.ExitLocked == false)
                {
                    m_vecPosition.X = 128;
                    // The B hint sits 128 pixels from the left and 72 pixels above the bottom of a
                    // 720 pixel screen, measured to the button's lower edge.
                    m_vecPosition.Y = 720 - (m_recButtonB.Height + 72);
                    pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White);

                    m_vecPosition.X += (m_recButtonB.Width + 5);
                    // Centres the label on the button: a 40 pixel button with 30 pixel line
                    // spacing moves the text down 5 pixels.
                    m_vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

                    // An origin of -1,-1 draws the black copy 1 pixel right and down; the white
                    // copy on top then reads as text with a drop shadow.
                    m_vecOrigin.X = -1;
                    m_vecOrigin.Y = -1;
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.Black, 0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.White);
                }

                // The Inventory hint shows only when the level holds items, and it sits one button
                // height above the B hint.
                if (pCLevel.ItemList.Count > 0)
                {
                    m_vecPosition.X = 128;
                    m_vecPosition.Y = 720 - (m_recButtonY.Height + 72 + m_recButtonY.Height);
                    pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonY, Color.White);

                    m_vecPosition.X += (m_recButtonY.Width + 5);
                    m_vecPosition.Y += (m_recButtonY.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

                    m_vecOrigin.X = -1;
                    m_vecOrigin.Y = -1;
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "INVENTORY", m_vecPosition, Color.Black, 0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "INVENTORY", m_vecPosition, Color.White);
                }
            }
            else if (m_pStageStateEnum == StageStateEnum.WaitingForUseMouseInput)
            {
                // Item-use mode draws the cursor with the selected item's image beside it, plus a
                // Cancel hint in the Exit slot.
                pSpriteBatch.Draw(m_pGuiTexture, m_vecMousePosition, m_recMouse, m_pMouseColor * TransitionAlpha);

                CSpriteSheetFactory pCSpriteSheetFactory = CViewLocator.GetSpriteSheetFactory();

                Texture2D pMugshot = pCSpriteSheetFactory.GetTexture(pCLevel.SelectedItem.Actor.Image.SpriteSheet);
                Rectangle recMugshot = pCSpriteSheetFactory.GetTextureRectangle(pCLevel.SelectedItem.Actor.Image.SpriteSheet, pCLevel.SelectedItem.Actor.Image.FileName);

                m_vecOrigin.X = 0f;
                m_vecOrigin.Y = 0f;

                m_vecPosition.X = m_vecMousePosition.X + 8f;
                m_vecPosition.Y = m_vecMousePosition.Y + 10f;

                // Scales the item image so its longer side is 81 pixels: a 162 pixel wide image is
                // drawn at 0.5.
                float fScale = (96f - 15f) / MathHelper.Max(recMugshot.Width, recMugshot.Height);

                pSpriteBatch.Draw(pMugshot, m_vecPosition, recMugshot, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, fScale, SpriteEffects.None, 0.0f);

                m_vecPosition.X = 128;
                m_vecPosition.Y = 720 - (m_recButtonB.Height + 72);
                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White);

                m_vecPosition.X += (m_recButtonB.Width + 5);
                m_vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

                m_vecOrigin.X = -1;
                m_vecOrigin.Y = -1;
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, "CANCEL", m_vecPosition, Color.Black, 0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, "CANCEL", m_vecPosition, Color.White);
            }
        }

        /// <summary>
        /// Draws each of the stage's messages in its style. Style 1 is grey at the message's own
        /// position, style 2 is large white text centred on screen, and style 3 is black at its
        /// position. Any other style throws, so stage data may only use these three.
        /// </summary>
        private void DrawStageMessages(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Color pColor = new Color(192, 192, 192) * TransitionAlpha;

            foreach (CMessage pCMessage in m_pCStage.MessageList)
            {
                switch (pCMessage.Style)
                {
                    case 1:
                        pColor = new Color(192, 192, 192) * TransitionAlpha;
                        pSpriteBatch.DrawString(CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Cantarell24Regular), pCMessage.sbText, pCMessage.Position, pColor);
                        break;
                    case 2:
                        m_vecPosition.X = m_pViewport.Width *0.5f;
                        m_vecPosition.Y = m_pViewport.Height *0.5f;
                        // The origin is half the measured size, cut to whole pixels, so the text
                        // centres on the screen: a 301 pixel wide message gives 150.
                        m_vecOrigin.X = (int)(m_pMoireExtraBold36SpriteFont.MeasureString(pCMessage.sbText).X * 0.5f);
                        m_vecOrigin.Y = (int)(m_pMoireExtraBold36SpriteFont.MeasureString(pCMessage.sbText).Y * 0.5f);

                        pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, pCMessage.sbText, m_vecPosition, Color.White * TransitionAlpha, 0f, m_vecOrigin, 1f, SpriteEffects.None, 0f);
                        break;
                    case 3:
                        pColor = new Color(0, 0, 0) * TransitionAlpha;
                        pSpriteBatch.DrawString(CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Cantarell24Regular), pCMessage.sbText, pCMessage.Position, pColor);
                        break;
                    default:
                        throw new Exception("Error: Message Style NOT Found!");
                }
            }
        }

        /// <summary>
        /// Centres the single message by working out its top-left corner from half the screen minus
        /// half the text width and line height.
        /// </summary>
        private void DrawMessage(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Color pColor = new Color(255, 255, 255) * TransitionAlpha;

            Viewport pViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecOrigin = new Vector2(pViewport.Width, pViewport.Height) / 2;

            if (m_bDisplayMessage)
            {
                vecOrigin.X = (pViewport.Width *0.5f) - (m_pMoireExtraBold36SpriteFont.MeasureString(m_sbMessage).X *0.5f);
                vecOrigin.Y = (pViewport.Height *0.5f) - (m_pMoireExtraBold36SpriteFont.LineSpacing *0.5f);
                pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_sbMessage.ToString(), vecOrigin, pColor);
            }
        }

        /// <summary>
        /// In the two topic states, draws the answer box at 143,484 with an "Ask about:" header.
        /// Below it come one radio row per topic, with the selected topic at full brightness and
        /// the rest at half alpha.
        /// </summary>
        private void DrawConversationList(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            #region Ask: Conversation List

            if ((m_pStageStateEnum == StageStateEnum.SelectConversation) || (m_pStageStateEnum == StageStateEnum.WaitingForConversationInput))
            {
                m_vecOverlayPosition.X = 143f;
                m_vecOverlayPosition.Y = 484f;

                pSpriteBatch.Draw(m_pGuiTexture, m_vecOverlayPosition, m_recAnswerOverlay, Color.White * TransitionAlpha);

                m_vecPosition.X = m_vecOverlayPosition.X + 20;
                m_vecPosition.Y = m_vecOverlayPosition.Y + 10;
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, "Ask about:", m_vecPosition, Color.White * TransitionAlpha);

                // The header takes 1.33 line heights, giving a small gap before the first row;
                // later rows step by exactly one line height.
                m_vecPosition.Y += (float)m_pMoire24SpriteFont.LineSpacing * 1.33f;

                // Topic text starts half a radio-button width plus 20 pixels to the right of the
                // button's position.
                m_vecOffset.X = (m_recFilledRadioButton.Width * 0.5f) + 20;
                m_vecOffset.Y = 0;

                if (m_pCConversationList != null && m_pCConversationList.Count > 0)
                {
                    // The selected topic is compared by reference against each list entry to
                    // choose the filled button.
                    CConversation pCConversation = m_pCConversationList[m_iSelectedConversation - 1];

                    foreach (CConversation pConversation in m_pCConversationList)
                    {
                        #region Selection Control

                        m_vecOrigin.X = 0;
                        // An origin Y of -3 draws the radio button 3 pixels lower, bringing it in
                        // line with the text.
                        m_vecOrigin.Y = -3;

                        if (pCConversation == pConversation)
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recFilledRadioButton, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pConversation.Text, m_vecPosition + m_vecOffset, Color.White * TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recEmptyRadioButton, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pConversation.Text, m_vecPosition + m_vecOffset, Color.White * TransitionAlpha * 0.5f, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                        }

                        m_vecPosition.Y += (float)m_pMoire24SpriteFont.LineSpacing * 1.00f;

                        #endregion Selection Control
                    }
                }

                #region Button B: Exit Conversation

                // The Exit hint appears only once input is accepted, not on the one-frame
                // SelectConversation step.
                if (m_pStageStateEnum == StageStateEnum.WaitingForConversationInput)
                {
                    m_sbText.Length = 0;
                    m_sbText.Append("EXIT");

                    // Right-aligns the hint inside the box: the box's right edge, minus a 20 pixel
                    // margin, the label width, the button width and a 5 pixel gap.
                    m_vecPosition.X = m_vecOverlayPosition.X + m_recAnswerOverlay.Width - (20 + m_pMoire24SpriteFont.MeasureString(m_sbText).X + m_recButtonB.Width + 5);
                    m_vecPosition.Y = m_vecOverlayPosition.Y + m_recAnswerOverlay.Height - (10 + m_recButtonB.Height);
                    pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonB, Color.White);

                    m_vecPosition.X += (m_recButtonB.Width + 5);
                    m_vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

                    m_vecOrigin.X = -1;
                    m_vecOrigin.Y = -1;
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.Black, 0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", m_vecPosition, Color.White);
                }

                #endregion Button B: Exit Conversation
            }

            #endregion Ask: Conversation List
        }

        /// <summary>
        /// Always draws the black lights overlay first. Then, while a line is shown or awaiting an
        /// answer, it draws the dialogue box, the wrapped line, the answer radio rows and, when the
        /// line has a skip target, a Y "SKIP" hint.
        /// </summary>
        private void DrawDialogText(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            #region Dialogue Lights

            // Drawn every frame at the current alpha, so at 1 it hides the trailer, static, topics
            // and white light beneath it. The dialogue, stage messages and cursor drawn after it
            // stay visible.
            pSpriteBatch.Draw(m_pGuiTexture, m_recScreen, m_recLightsOverlay, Color.Black * m_fLightsAlphaOffset);

            #endregion Dialogue Lights

            if ((m_pStageStateEnum == StageStateEnum.DisplayingLine) || (m_pStageStateEnum == StageStateEnum.WaitingForAnswerInput))
            {
                #region Dialogue Text

                m_vecPosition.X = 143;
                m_vecPosition.Y = 484;

                pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recAnswerOverlay, Color.White * TransitionAlpha);
                m_vecPosition.X += 20;
                m_vecPosition.Y += 10;
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbParsedLine, m_vecPosition, Color.White * TransitionAlpha);

                // Answers begin 1.33 line heights below the line's first row.
                m_vecPosition.Y += (float)m_pMoire24SpriteFont.LineSpacing * 1.33f;

                m_vecOffset.X = (m_recFilledRadioButton.Width * 0.5f) + 20;
                m_vecOffset.Y = 0;

                if (m_pCConversation.GetCurrentLine().AnswerList != null && m_pCConversation.GetCurrentLine().AnswerList.Count > 0)
                {
                    // The highlighted answer is found by m_iAnswer and compared by reference
                    // against each entry.
                    CAnswer pCAnswer = m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1];

                    foreach (CAnswer pAnswer in m_pCConversation.GetCurrentLine().AnswerList)
                    {
                        #region Selection Control

                        m_vecOrigin.X = 0;
                        m_vecOrigin.Y = -3;

                        if (pCAnswer == pAnswer)
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recFilledRadioButton, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            int iNextLine = m_pCConversation.GetCurrentLine().AnswerList[m_iAnswer - 1].NextLineOID;
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pAnswer.Text, m_vecPosition + m_vecOffset, Color.White * TransitionAlpha, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recEmptyRadioButton, Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            int iNextLine = pAnswer.NextLineOID;
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, pAnswer.Text, m_vecPosition + m_vecOffset, Color.White * TransitionAlpha * 0.5f, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f);
                        }

                        m_vecPosition.Y += (float)m_pMoire24SpriteFont.LineSpacing * 1.00f;

                        #endregion Selection Control
                    }
                }

                #endregion Dialogue Text

                #region Button Y: Skip Dialogue

                // The skip hint uses the same right-aligned layout as the Exit hint, in the same
                // box.
                if (m_pCConversation.GetCurrentLine().FastForwardLineOID > 0)
                {
                    m_vecOverlayPosition.X = 143f;
                    m_vecOverlayPosition.Y = 484f;

                    m_sbText.Length = 0;
                    m_sbText.Append("SKIP");

                    m_vecPosition.X = m_vecOverlayPosition.X + m_recAnswerOverlay.Width - (20 + m_pMoire24SpriteFont.MeasureString(m_sbText).X + m_recButtonY.Width + 5);
                    m_vecPosition.Y = m_vecOverlayPosition.Y + m_recAnswerOverlay.Height - (10 + m_recButtonY.Height);
                    pSpriteBatch.Draw(m_pGuiTexture, m_vecPosition, m_recButtonY, Color.White);

                    m_vecPosition.X += (m_recButtonY.Width + 5);
                    m_vecPosition.Y += (m_recButtonY.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;

                    m_vecOrigin.X = -1;
                    m_vecOrigin.Y = -1;
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, m_vecPosition, Color.Black, 0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                    pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, m_vecPosition, Color.White);
                }

                #endregion Button Y: Skip Dialogue
            }
        }

        #endregion Methods
    }
}
