/*
 * Runs a one-minute shooting mini-game: the player steers a crosshair with the left thumbstick and
 * fires at targets that slide across the screen in pairs, and a hit only gains a point if the
 * target matches the word Vikki is currently saying. LoadContent fetches the textures and source
 * rectangles. HandleInput moves the crosshair and adds bullets to the level's shared bullet list.
 * Update runs the timers, spawns targets, changes the spoken word and resolves hits. Draw renders
 * the backdrop, targets, Vikki, her speech balloon, the crosshair, the bullets and the HUD. When
 * play time runs out, a seven-second game-over phase follows; the result is then written to the
 * mini-game object as IsSuccess (score of at least 5) and the screen exits.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Views.ParticleSystem;
using VELRALIX.Utilities;
namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>Gets the target shooter screen.</summary>
    #region CTargetShooterScreen : IGameScreen
    internal class CTargetShooterScreen : IGameScreen
    {
        #region Class Constants
        // RECTANGLES
        private Rectangle m_recDotSource = new Rectangle();
        private Rectangle m_recCrosshairSource = new Rectangle();
        private Rectangle m_recBulletSource = new Rectangle();
        /// <summary>
        /// Holds one source rectangle per target image. LoadContent fills it in the same order as
        /// GetRandomTarget's cases 1 to 9, so Draw reads entry n-1 for the image it maps to n.
        /// </summary>
        private Rectangle[] m_recTargetSource = new Rectangle[9];
        private Rectangle m_recSpeechBalloon = new Rectangle();
        private Rectangle m_recVikki = new Rectangle();

        // TIMER DELAYS
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;
        private TimeSpan m_tsCommandDelay = TimeSpan.Zero;
        /// <summary>
        /// Time since the last target pair spawned; Update sets it back to zero after each spawn.
        /// </summary>
        private TimeSpan m_tsWaitForTimerDelay = TimeSpan.Zero;
        /// <summary>
        /// Time since the blink flag last flipped; reset each time it passes one second.
        /// </summary>
        private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;

        /// <summary>
        /// Play time left. It counts down in Update and is clamped to zero once it goes negative.
        /// HandleInput and the spawn check both require it to be above zero, so no shots or new
        /// targets happen during game over.
        /// </summary>
        private TimeSpan m_tsMiniGameTimer = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Length of the game-over phase. Update only decrements it after the play timer has run
        /// out.
        /// </summary>
        private TimeSpan m_tsGameOverTimer = TimeSpan.FromSeconds(7);
        /// <summary>
        /// Counts down to the next change of word. Because it starts at zero, the first active
        /// Update picks a word immediately.
        /// </summary>
        private TimeSpan m_tsWordTimerDelay = TimeSpan.Zero;

        // SPRITEFONTS
        private SpriteFont m_pMoire24SpriteFont;

        // TEXTURE
        private Texture2D m_pGameplayTexture;
        private Texture2D m_pTargetShooterTexture;
        private Texture2D m_pGirlsTexture;

        // COLORS
        private Color m_pMouseColor = Color.White;

        // VECTORS
        private Vector2 m_vecMousePosition = new Vector2(640, 360);

        // STRINGBUILDER
        private StringBuilder m_sbText = new StringBuilder(200);

        // BOOLEAN
        private bool m_bBlink = false;
        /// <summary>
        /// Set once play time runs out. While set, Draw hides the speech balloon and shows the GAME
        /// OVER text.
        /// </summary>
        private bool m_bGameOver = false;

        /// <summary>
        /// Passed to every CTarget created by SpawnTarget. Draw also uses the 0.4 scale when
        /// drawing target sprites.
        /// </summary>
        private const float c_fUniformTargetWidth = 350f;
        private const float c_fUniformTargetHeight = 680f;
        private const float c_fUniformScale = 0.4f;

        /// <summary>
        /// Current word: 0 until the first pick, then 1, 2 or 3. Update uses it to choose the voice
        /// clip and the one target that scores (1 Zamboni, 2 Truck, 3 Nikki); Draw uses it to
        /// choose the balloon text.
        /// </summary>
        private int m_iTargetWord;

        /// <summary>
        /// Every target spawned while this screen runs. Entries are added two at a time and are
        /// only marked dead on a hit, never removed, so the list grows for the whole game.
        /// </summary>
        private List<CTarget> m_pCTargetList = new List<CTarget>();

        /// <summary>
        /// Supplies the Vikki actor whose position anchors her sprite and balloon, and is passed to
        /// the trailer renderer in Draw.
        /// </summary>
        private CStage m_pCStage;
        /// <summary>
        /// Receives the outcome through IsSuccess when the game-over phase ends.
        /// </summary>
        private CMiniGame m_pCMiniGame;

        #endregion

        /// <summary>Initializes a new instance of the <see cref="CTargetShooterScreen" /> class.</summary>
        /// <param name="pCStage">The stage.</param>
        /// <param name="pCMiniGame">The mini game.</param>
        public CTargetShooterScreen(CStage pCStage, CMiniGame pCMiniGame)
        {
            // The shared player's score is reset here at construction, so each run of the
            // mini-game starts from 0 regardless of earlier play.
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            this.m_pCStage = pCStage;
            this.m_pCMiniGame = pCMiniGame;

            pCPlayer.Score = 0;

            // Zero transition times make the screen appear and leave with no fade.
            this.TransitionOnTime = TimeSpan.FromSeconds(0);
            this.TransitionOffTime = TimeSpan.FromSeconds(0);
        }

        #region LoadContent() : void
        /// <summary>Loads the content.</summary>
        public override void LoadContent()
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            // Uses a circular dead zone for the game pad, before HandleInput applies its own 0.4
            // threshold to the left stick.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            // Moire24 is the only font used here: for the HUD lines, the word in the balloon and
            // the GAME OVER text.
            this.m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(this.ScreenManager.Game,GuiFonts.Moire24SpriteFont);

            Game pGame = this.ScreenManager.Game;

            // TEXTURE
            this.m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Hud);

            // RECTANGLES
            this.m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Hud, "Dot");
            this.m_recCrosshairSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Hud, "Hud-Crosshair");
            this.m_recBulletSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Hud, "Effect-MuzleFlash02");

            // GIRLS TEXTURE
            this.m_pGirlsTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Girl);

            // TARGET SHOOTER TEXTURE
            this.m_pTargetShooterTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.TargetShooter);

            // TARGET RECTANGLES
            this.m_recTargetSource[0] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Greeter.Target");
            // Entries 0 to 8 must stay in the order of GetRandomTarget's cases 1 to 9, because
            // Draw maps each image name to that case number and indexes this array with the number
            // minus one.
            this.m_recTargetSource[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Truck.Target");
            this.m_recTargetSource[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Celine.Target");
            this.m_recTargetSource[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Dr.Joy.Target");
            this.m_recTargetSource[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Skinny.Target");
            this.m_recTargetSource[5] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Vikki.Target");
            this.m_recTargetSource[6] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Mona.Target");
            this.m_recTargetSource[7] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Nikki.Target");
            this.m_recTargetSource[8] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Zamboni.Target");

            this.m_recSpeechBalloon = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.TargetShooter, "Speech.Balloon");
            // Vikki's picture comes from the Girl sheet, while her speech balloon comes from the
            // TargetShooter sheet.
            this.m_recVikki = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Girl, "Vikki-Wearing.Black");

            // RESET LAST ELAPSED TIME
            this.ScreenManager.Game.ResetElapsedTime();
        }
        #endregion

        #region UnloadContent() : void
        /// <summary>Unloads the content.</summary>
        public override void UnloadContent()
        {
            // The level's robot and bullet lists live outside this screen, so they are emptied
            // here so no bullets from this mini-game stay in them. Vibration is stopped for the
            // same player index that HandleInput reads.
            CLevel pCLevel = CModelLocator.GetLevel();

            // CLEAR LISTS 
            pCLevel.ClearRobotList();
            pCLevel.BulletList.Clear();

            // STOP GAMEPAD VIBRATION
            CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0, 0);
        }
        #endregion

        #region HandleInput() : void
        /// <summary>Handles the input.</summary>
        /// <param name="pCInputState">The p C input state.</param>
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel;
            CPlayer pCPlayer;
            PlayerIndex pPlayerIndex;
            CBullet pCBullet;

            // The branches below are exclusive and are checked in order: pause, fire, cancel. The
            // crosshair moves only when none of these was pressed, so it stays still on any frame
            // with one of those presses.
            pCLevel = CModelLocator.GetLevel();
            pCPlayer = pCLevel.GetPlayer();
            pPlayerIndex = CServiceLocator.GetPlayerIndex();

            // EXIT TO PAUSE
            if (pCInputState.PauseGame(pPlayerIndex) == true)
            {
                CAudioRenderer.PauseVoiceOver();
                // Pauses the voice-over before stacking the pause menu on top of this screen.
                ScreenManager.AddScreen(new CPauseMenu());
            }

            // FIRE TO BULLET
            else if (pCInputState.IsMenuSelect(pPlayerIndex) == true && m_tsMiniGameTimer > TimeSpan.Zero)
            {
                // The bullet starts at the crosshair centre and goes into the level's shared list.
                // Update moves it and tests it against the targets, and Draw renders it.
                pCBullet = new CBullet(this.m_vecMousePosition);
                pCBullet.Initialize();
                pCLevel.BulletList.Add(pCBullet);
                CAudioRenderer.PlaySound("Shotgun.Fire");
         
            }

            // CALL IT OFF
            else if (pCInputState.IsMenuCancel(pPlayerIndex) == true)
            {
            }

            else
            {
                // MOVE MOUSE CURSOR HORIZONTAL
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                {
                    // Only stick deflection beyond ±0.4 moves the cursor, by deflection times 8
                    // pixels per call. For example, X of 0.5 moves 4 px right and X of -1.0 moves
                    // 8 px left.
                    m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X * 8;

                    // X is held between 0 and 1280 minus the crosshair source width. Only one
                    // bound is checked per move, which is enough because a single step cannot
                    // cross both.
                    if (this.m_vecMousePosition.X > 1280 - this.m_recCrosshairSource.Width)
                    {
                        m_vecMousePosition.X = 1280 - this.m_recCrosshairSource.Width;
                    }
                    else if (this.m_vecMousePosition.X < 0)
                    {
                        m_vecMousePosition.X = 0;
                    }
                }

                // MOVE MOUSE CURSOR VERTICAL
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f || pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
                {
                    // Y is subtracted because pushing the stick up gives a positive value while
                    // screen Y grows downwards. For example, Y of 0.75 moves the cursor 6 px up.
                    m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y * 8;

                    // Y is held between 0 and 720 minus the crosshair source height.
                    if (this.m_vecMousePosition.Y > 720 - this.m_recCrosshairSource.Height)
                    {
                        m_vecMousePosition.Y = 720 - this.m_recCrosshairSource.Height;
                    }
                    else if (this.m_vecMousePosition.Y < 0)
                    {
                        m_vecMousePosition.Y = 0;
                    }
                }
            }
        }
        #endregion

        #region OnCancel() : void
        /// <summary>Called when the screen should be cancelled.</summary>
        protected virtual void OnCancel()
        {
            // Leaves through the base screen's ExitScreen. The method is virtual so derived
            // screens can change what cancelling does.
            this.ExitScreen();
        }

        /// <summary>Called when the screen should be cancelled.</summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            // Event-handler form that forwards to the virtual OnCancel, so an override also runs
            // when this is wired to an event.
            this.OnCancel();
        }
        #endregion

        #region SpawnTarget() : void
        /// <summary>Spawns the targets.</summary>
        private void SpawnTarget()
        {
            // Adds two targets per call. One starts left of the screen at x=-140, y=208 with
            // velocity (4, 0); the other starts right of it at x=1420, y=512 with velocity (-4,
            // 0). Each image is picked on its own, so both can be the same target.
            Vector2 vecPosition = new Vector2();
            Vector2 vecVelocity = new Vector2();
            CTarget pCTarget = null;

            vecPosition.X = -140;
            vecPosition.Y = 208;
            vecVelocity.X = 4;
            vecVelocity.Y = 0;
            // The level looks up the image by the name GetRandomTarget returns, and every target
            // gets the same size and scale constants.
            pCTarget = new CTarget(CModelLocator.GetLevel().FindImage(GetRandomTarget()), vecPosition, vecVelocity, c_fUniformTargetWidth, c_fUniformTargetHeight, c_fUniformScale);
            m_pCTargetList.Add(pCTarget);

            vecPosition.X = 1420;
            vecPosition.Y = 512;
            vecVelocity.X = -4;
            vecVelocity.Y = 0;
            pCTarget = new CTarget(CModelLocator.GetLevel().FindImage(GetRandomTarget()), vecPosition, vecVelocity, c_fUniformTargetWidth, c_fUniformTargetHeight, c_fUniformScale);
            m_pCTargetList.Add(pCTarget);
        }
        private string GetRandomTarget()
        {
            // The cast truncates the random float. For example, 1.0 to 1.999 gives 1 and 9.0 to
            // 9.998 gives 9, so cases 1 to 9 cover each image once.
            int iIndex = (int)CRandomUtility.RandomBetween(1, 9.999f);

            switch (iIndex)
            {
                case 1:
                    return "Greeter.Target";

                case 2:
                    return "Truck.Target";

                case 3:
                    return "Celine.Target";

                case 4:
                    return "Dr.Joy.Target";

                case 5:
                    return "Skinny.Target";

                case 6:
                    return "Vikki.Target";

                case 7:
                    return "Mona.Target";

                case 8:
                    return "Nikki.Target";

                case 9:
                    return "Zamboni.Target";

                // Reached only if the random value falls outside 1 to 9; it then repeats case 4's
                // image.
                default:
                    return "Dr.Joy.Target";
            }
        }
        #endregion

        #region Update() : void
        /// <summary>Updates the specified game.</summary>
        /// <param name="pGameTime">The game time.</param>
        /// <param name="otherScreenHasFocus">if set to <c>true</c> [other screen has focus].</param>
        /// <param name="coveredByOtherScreen">if set to <c>true</c> [covered by other screen].</param>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            // UPDATE BASE CLASS
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // UPDATE SCREEN IF ACTIVE
            if (this.IsActive == true && this.ScreenState == ScreenState.Active)
            {
                // The timers advance only while this screen is active and in the Active state. The
                // blink and spawn timers count up; the word and play timers count down.
                this.m_tsBlinkTimerDelay = this.m_tsBlinkTimerDelay + pGameTime.ElapsedGameTime;
                this.m_tsWaitForTimerDelay = this.m_tsWaitForTimerDelay + pGameTime.ElapsedGameTime;
                this.m_tsWordTimerDelay = this.m_tsWordTimerDelay - pGameTime.ElapsedGameTime;
                this.m_tsMiniGameTimer = this.m_tsMiniGameTimer - pGameTime.ElapsedGameTime;

                // GAMEOVER
                if (this.m_tsMiniGameTimer < TimeSpan.Zero)
                {
                    // Clamping to zero makes the HUD show 0 and keeps the firing and spawning
                    // checks closed. The game-over timer then drains.
                    this.m_bGameOver = true;
                    this.m_tsMiniGameTimer = TimeSpan.Zero;
                    this.m_tsGameOverTimer = this.m_tsGameOverTimer - pGameTime.ElapsedGameTime;

                    if (this.m_tsGameOverTimer < -TimeSpan.Zero)
                    {
                        // About seven seconds later the result is fixed: a score of 5 passes and 4
                        // or less fails. This threshold must match the REQUIRED SCORE value shown
                        // in Draw.
                        if (pCPlayer.Score >= 5)
                        {
                            this.m_pCMiniGame.IsSuccess = true;
                        }
                        else
                        {
                            this.m_pCMiniGame.IsSuccess = false;
                        }
                        // Clears the level's open-mini-game flag before exiting, after IsSuccess
                        // has been set.
                        pCLevel.IsMiniGameOpen = false;
                        this.ExitScreen();
                    }
                }
                else if (m_tsWordTimerDelay <= TimeSpan.Zero)
                {
                    // Every seven seconds the word moves one step up or down at random, wrapping
                    // within 1 to 3. Starting from 0, +1 gives 1 and -1 gives -1, which wraps to
                    // 3, so the first word is never 2. From 3, +1 gives 4, which wraps to 1.
                    if ((int)CRandomUtility.RandomBetween(1, 2.999f) == 1)
                    {
                        this.m_iTargetWord = this.m_iTargetWord + 1;
                        if (this.m_iTargetWord > 3)
                        {
                            this.m_iTargetWord = 1;
                        }
                    }
                    else
                    {
                        this.m_iTargetWord = this.m_iTargetWord - 1;
                        if (this.m_iTargetWord < 1)
                        {
                            this.m_iTargetWord = 3;
                        }
                    }

                    // The voice clip follows the new word; the default covers 3.
                    switch (this.m_iTargetWord)
                    {
                        case 1:
                            CAudioRenderer.PlaySound("Vikki.Says.Skank");
                            break;

                        case 2:
                            CAudioRenderer.PlaySound("Vikki.Says.Dumbass");
                            break;

                        default:
                            CAudioRenderer.PlaySound("Vikki.Says.Fruit.Cake");
                            break;
                    }

                    // The next word change happens seven seconds later. During game over this
                    // branch is skipped, so the word stops changing.
                    this.m_tsWordTimerDelay = TimeSpan.FromSeconds(7);
                }

                // SPAWN NEW TARGET
                if (this.m_tsWaitForTimerDelay > TimeSpan.FromMilliseconds(800) && this.m_tsMiniGameTimer > TimeSpan.Zero)
                {
                    // Roughly one pair every 800 ms, checked once per update. The timer resets to
                    // zero rather than carrying the overshoot, so pairs come slightly less often
                    // than every 800 ms.
                    this.SpawnTarget();
                    this.m_tsWaitForTimerDelay = TimeSpan.Zero;
                }

                // Every target is updated, dead ones too, because none are ever removed from the
                // list.
                foreach (CTarget pCTarget in this.m_pCTargetList)
                {
                    pCTarget.Update(pGameTime);
                }

                // UPDATE BULLETS
                for (int iIndex = (pCLevel.BulletList.Count - 1); iIndex >= 0; iIndex--)
                {
                    // The loop runs from the end so that RemoveAt does not shift an unvisited
                    // bullet into the current index.
                    if (pCLevel.BulletList[iIndex].IsDead)
                    {
                        pCLevel.BulletList.RemoveAt(iIndex);
                    }
                    else
                    {
                        // The bullet moves first, so the hit test uses its position for this
                        // frame.
                        pCLevel.BulletList[iIndex].Update(pGameTime);

                        foreach (CTarget pCEnemy in this.m_pCTargetList)
                        {
                            // CALCULATE COLLISION RECTANGLE
                            if (pCEnemy.IsDead == false)
                            {
                                // Recomputes each collision circle from the target's current
                                // position and scale, with rotation 0, before the hit test.
                                foreach (CCircle pCCircle in pCEnemy.CircleList)
                                {
                                    pCCircle.CalcTransformedPosition(pCEnemy.Position, 0, pCEnemy.Scale);
                                }

                                // A bullet can only score while its Scale is exactly 0. It is
                                // tested against every live target, so one bullet can kill several
                                // overlapping targets in the same update.
                                if (pCLevel.BulletList[iIndex].Scale == 0f && pCEnemy.Intersects(pCLevel.BulletList[iIndex].Position) == true)
                                {
                                    CParticleRenderer pCParticleRenderer = CViewLocator.GetParticleRenderer();
                                    pCParticleRenderer.AddSmallSmoke(pCLevel.BulletList[iIndex].Position);
                                    CAudioRenderer.PlaySound("Bottle.Smash");

                                    // Once marked dead, the target is skipped by later bullets.
                                    pCEnemy.IsDead = true;

                                    // A hit gains a point only on Zamboni for word 1, Truck for
                                    // word 2 or Nikki for word 3; any other hit costs a point, so
                                    // the score can go negative.
                                    if (pCEnemy.Name == "Nikki.Target" && this.m_iTargetWord == 3)
                                    {
                                        CAudioRenderer.PlaySound("Alert.For.Correct");
                                        pCLevel.GetPlayer().Score = pCLevel.GetPlayer().Score + 1;
                                    }
                                    else if (pCEnemy.Name == "Truck.Target"&& this.m_iTargetWord == 2)
                                    {
                                        CAudioRenderer.PlaySound("Alert.For.Correct");
                                        pCLevel.GetPlayer().Score = pCLevel.GetPlayer().Score + 1;
                                    }
                                    else if (pCEnemy.Name == "Zamboni.Target" && this.m_iTargetWord == 1)
                                    {
                                        CAudioRenderer.PlaySound("Alert.For.Correct");
                                        pCLevel.GetPlayer().Score = pCLevel.GetPlayer().Score + 1;
                                    }
                                    else
                                    {
                                        CAudioRenderer.PlaySound("Buzzer");
                                        pCLevel.GetPlayer().Score = pCLevel.GetPlayer().Score - 1;
                                    }
                                }
                            }
                        }
                    }
                }

                // The blink flag flips once per second of active time.
                if (this.m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(1000))
                {
                    if (this.m_bBlink == true)
                    {
                        this.m_bBlink = false;
                    }
                    else
                    {
                        this.m_bBlink = true;
                    }

                    this.m_tsBlinkTimerDelay = TimeSpan.Zero;
                }
            }
        }
        #endregion

        #region Draw() : void
        /// <summary>Draws the specified game.</summary>
        /// <param name="pGameTime">The game time.</param>
        public override void Draw(GameTime pGameTime)
        {
            Vector2 vecPosition;
            vecPosition = new Vector2();
            Vector2 vecOrigin;
            vecOrigin = new Vector2();
            SpriteBatch pSpriteBatch = this.ScreenManager.SpriteBatch;
            // Text and bullets fade with the screen transition. Because transition times are zero,
            // this is normally full white.
            Color pColor = new Color(255, 255, 255) * base.TransitionAlpha;
            Color pColor2 = new Color(255, 255, 255) * base.TransitionAlpha;
            Color pColor3 = new Color(255, 255, 255) * 0.75f;
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            float fBulletScale = 0.2f;
            Viewport pViewPort = this.ScreenManager.GraphicsDevice.Viewport;

            // DRAW THE TRAILER
            CViewLocator.GetTrailerRenderer().Draw(this.ScreenManager.SpriteBatch, pColor2, this.m_pCStage, pGameTime);

            // LOOP THROUGH TARGETS
            int iRectangleIndex;
            // Targets with Alpha 0 are skipped. The name maps to 1 to 9; an unknown name leaves 0
            // and draws nothing.
            foreach (CTarget pCTarget in this.m_pCTargetList)
            {
                // DISPLAY TARGET
                if (pCTarget.Alpha > 0)
                {
                    iRectangleIndex = 0;

                    switch (pCTarget.Image.Name)
                    {
                        case "Greeter.Target":
                            iRectangleIndex = 1;
                            break;

                        case "Truck.Target":
                            iRectangleIndex = 2;
                            break;

                        case "Celine.Target":
                            iRectangleIndex = 3;
                            break;

                        case "Dr.Joy.Target":
                            iRectangleIndex = 4;
                            break;

                        case "Skinny.Target":
                            iRectangleIndex = 5;
                            break;

                        case "Vikki.Target":
                            iRectangleIndex = 6;
                            break;

                        case "Mona.Target":
                            iRectangleIndex = 7;
                            break;

                        case "Nikki.Target":
                            iRectangleIndex = 8;
                            break;

                        case "Zamboni.Target":
                            iRectangleIndex = 9;
                            break;
                    }
                    if (iRectangleIndex > 0 && iRectangleIndex <= 9)
                    {
                        // A centred origin makes the target's Position the sprite centre. At scale
                        // 0.4, a 350 px wide source would be drawn 140 px wide.
                        vecOrigin.X = this.m_recTargetSource[iRectangleIndex - 1].Width * 0.5f;
                        vecOrigin.Y = this.m_recTargetSource[iRectangleIndex - 1].Height * 0.5f;
                        pSpriteBatch.Draw(this.m_pTargetShooterTexture, pCTarget.Position, this.m_recTargetSource[iRectangleIndex - 1], Color.White * base.TransitionAlpha * pCTarget.Alpha, 0, vecOrigin, c_fUniformScale, SpriteEffects.None, 0.0f);
                    }
                }
            }

            // Vikki is drawn centred on her actor's position, looked up by name each frame, at
            // full scale.
            vecOrigin.X = this.m_recVikki.Width * 0.5f;
            vecOrigin.Y = this.m_recVikki.Height * 0.5f;
            pSpriteBatch.Draw(this.m_pGirlsTexture, this.m_pCStage.FindActor("Vikki").Position, this.m_recVikki, Color.White * base.TransitionAlpha, 0, vecOrigin, 1.0f, SpriteEffects.None, 0.0f);

            if (!this.m_bGameOver)
            {
                // DRAW THE SPEECH BALLOON
                vecOrigin.X = this.m_recSpeechBalloon.Width * 0.5f;
                vecOrigin.Y = this.m_recSpeechBalloon.Height * 0.5f;
                // The balloon sits at (120, -220) from Vikki and is hidden during game over.
                pSpriteBatch.Draw(this.m_pTargetShooterTexture, this.m_pCStage.FindActor("Vikki").Position + new Vector2(120, -220), this.m_recSpeechBalloon, Color.White * base.TransitionAlpha, 0, vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                if (m_iTargetWord > 0)
                {
                    switch (m_iTargetWord)
                    {
                        case 1:
                            // Each word has its own x offset (70, 50, 40), so longer words start
                            // further left inside the balloon. No text is drawn while the word is
                            // still 0.
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "SKANK", this.m_pCStage.FindActor("Vikki").Position + new Vector2(70, -250), Color.Black * base.TransitionAlpha);
                            break;

                        case 2:
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "DUMBASS", this.m_pCStage.FindActor("Vikki").Position + new Vector2(50, -250), Color.Black * base.TransitionAlpha);
                            break;

                        case 3:
                            pSpriteBatch.DrawString(m_pMoire24SpriteFont, "FRUIT CAKE", this.m_pCStage.FindActor("Vikki").Position + new Vector2(40, -250), Color.Black * base.TransitionAlpha);
                            break;
                    }
                }
            }

            // DRAW CROSSHAIR
            vecOrigin.X = this.m_recCrosshairSource.Width * 0.5f;
            vecOrigin.Y = this.m_recCrosshairSource.Height * 0.5f;
            // The crosshair is drawn centred on m_vecMousePosition, which is also where bullets
            // start.
            pSpriteBatch.Draw(this.m_pGameplayTexture, this.m_vecMousePosition, this.m_recCrosshairSource, this.m_pMouseColor * base.TransitionAlpha, 0, vecOrigin, 1.0f, SpriteEffects.None, 0.0f);

            // DRAW BULLETS
            vecOrigin.X = this.m_recBulletSource.Width * 0.5f;
            vecOrigin.Y = this.m_recBulletSource.Height * 0.5f;
            foreach (CBullet pCBullet in pCLevel.BulletList)
            {
                if (pCBullet.IsDead == false)
                {
                    // Bullets are drawn at their own scale but never below 0.2. For example, a
                    // bullet at Scale 0, the only state that can hit, is drawn at 0.2.
                    if (pCBullet.Scale > fBulletScale)
                    {
                        pSpriteBatch.Draw(this.m_pGameplayTexture, pCBullet.Position, this.m_recBulletSource, pColor, 0, vecOrigin, pCBullet.Scale, SpriteEffects.None, 0.0f);
                    }
                    else
                    {
                        pSpriteBatch.Draw(this.m_pGameplayTexture, pCBullet.Position, this.m_recBulletSource, pColor, 0, vecOrigin, fBulletScale, SpriteEffects.None, 0.0f);
                    }
                }
            }

            // DISPLAY TIME
            m_sbText.Length = 0;
            // Time is truncated to whole seconds; for example, 12.9 s shows as 12.
            m_sbText.Append("TIME REMAINING: ");
            m_sbText.Append((int)m_tsMiniGameTimer.TotalSeconds);

            // Right-aligns the line so it ends 128 px before x=1280; for example, text 300 px wide
            // starts at 852. vecOrigin is reused as a 1 px offset so a black shadow is drawn
            // before the coloured text.
            vecPosition.X = 1280 - (m_pMoire24SpriteFont.MeasureString(m_sbText).X + 128);
            vecPosition.Y = 72;
            vecOrigin.X = 1;
            vecOrigin.Y = 1;
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition + vecOrigin, Color.Black);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition, pColor);

            // DISPLAY SCORE
            m_sbText.Length = 0;
            m_sbText.Append("SCORE: ");
            m_sbText.Append((int)pCPlayer.Score);

            vecPosition.X = 1280 - (m_pMoire24SpriteFont.MeasureString(m_sbText).X + 128);
            // Each HUD line sits one font LineSpacing below the previous one, starting from y=72.
            vecPosition.Y = vecPosition.Y + m_pMoire24SpriteFont.LineSpacing;
            vecOrigin.X = 1;
            vecOrigin.Y = 1;
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition + vecOrigin, Color.Black);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition, pColor);

            // DISPLAY REQUIRED SCORE
            m_sbText.Length = 0;
            m_sbText.Append("REQUIRED SCORE: ");
            // This must stay equal to the score threshold Update uses to set IsSuccess.
            m_sbText.Append(5);
            vecPosition.X = 1280 - (m_pMoire24SpriteFont.MeasureString(m_sbText).X + 128);
            vecPosition.Y = vecPosition.Y + m_pMoire24SpriteFont.LineSpacing;
            vecOrigin.X = 1;
            vecOrigin.Y = 1;
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition + vecOrigin, Color.Black);
            pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition, pColor);

            if (this.m_bGameOver)
            {
                m_sbText.Length = 0;
                m_sbText.Append("GAME OVER");
                // Centres GAME OVER on the 1280x720 screen from its measured size.
                vecPosition.X = (1280 - m_pMoire24SpriteFont.MeasureString(m_sbText).X) * 0.5f;
                vecPosition.Y = (720 - m_pMoire24SpriteFont.MeasureString(m_sbText).Y) * 0.5f;
                vecOrigin.X = 1;
                vecOrigin.Y = 1;
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition + vecOrigin, Color.Black);
                pSpriteBatch.DrawString(m_pMoire24SpriteFont, m_sbText, vecPosition, pColor);
            }
        }
        #endregion

        #region DrawCircle() : void
        /// <summary>Draws the circle.</summary>
        /// <param name="vecCentrePosition">The vec centre position.</param>
        /// <param name="iRadius">The i radius.</param>
        /// <param name="pSpriteBatch">The p sprite batch.</param>
        private void DrawCircle(Vector2 vecCentrePosition, int iRadius, SpriteBatch pSpriteBatch)
        {
            // Walks the angle from 0 to 2π in 0.1 radian steps, 63 points, computing each point at
            // iRadius from the centre. If an exception occurs, its message and stack trace replace
            // the contents of m_sbText.
            Vector2 vecPosition;
            double dRotation = 0;
            double dRotationStep = 0.1;

            while (dRotation < Math.PI * 2)
            {
                try
                {
                    vecPosition = new Vector2()
                    {
                        X = (float)(iRadius * Math.Cos(dRotation)),
                        Y = (float)(iRadius * Math.Sin(dRotation))
                    };
                    vecPosition += vecCentrePosition;
                    dRotation += dRotationStep;
                }
                catch (Exception ex)
                {
                    this.m_sbText.Length = 0;
                    this.m_sbText.Append(ex.Message);
                    this.m_sbText.Append(" - ");
                    this.m_sbText.Append(ex.StackTrace);
                }
            }
        }
        #endregion
    }
    #endregion
}
