/*
 * Runs the trailer-park map screen, where the player walks between connected locations and can
 * enter them. LoadContent takes sprite regions from the shared atlas, loads the level data again
 * and positions it on the chosen level. It also registers a mini game and a particle renderer, and
 * UnloadContent removes both. While the screen is active, Update advances the opening script until
 * it stops executing, keeps the map music playing, moves the player and clamps a horizontal camera
 * position to the map edges. HandleInput turns the left stick into a move to the nearest connected
 * location, or into a reversal when the player is between locations; A enters an unlocked
 * location. After a one-second delay, Draw paints the scrolled map, vehicles, padlocks, player,
 * hamster ball and overlays back to front, and its helpers share scratch position and origin
 * fields.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Factory;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.ParticleSystem;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// Class that models trailer park screen
    /// </summary>
    class CTrailerParkScreen : IGameScreen
    {
        #region Declarations
        /// <summary>
        /// Level index passed to the level's PositionLevel during LoadContent; it stays 1 when the
        /// parameterless constructor is used.
        /// </summary>
        private Int32 m_iSelectedLevel              = 1;

        /// <summary>
        /// Each active Update adds 0.02 to this value and wraps it back to 0 once it reaches 1.0,
        /// so it cycles about every 50 updates.
        /// </summary>
        private Single m_fArrowPercentage           = 0.0f;
        /// <summary>
        /// Padlock sway angle in degrees. Each active Update moves it one degree at a time between
        /// +45 and -45, and DrawLocationLocks converts it to radians.
        /// </summary>
        private Single m_fPaddleLockAngle           = 0.0f;

        /// <summary>
        /// Draw adds its elapsed time here, and nothing on this screen is drawn until this reaches
        /// one second.
        /// </summary>
        private TimeSpan m_tsInitialDisplayDelay    = TimeSpan.Zero;
        /// <summary>
        /// Update adds its elapsed time here. Both stick helpers act only once it reaches 100 ms,
        /// and SelectTargetLocation zeroes it after each stick push, so holding the stick picks a
        /// new location at most about every 100 ms.
        /// </summary>
        private TimeSpan m_tsInputDelay             = TimeSpan.Zero;
        /// <summary>
        /// Holds elapsed time; each time it passes one second, m_bBlink flips and the timer starts
        /// again from zero.
        /// </summary>
        private TimeSpan m_tsBlinkTimerDelay        = TimeSpan.Zero;

        /// <summary>
        /// Becomes true on the first active Update in which the script actions report no commands
        /// executing. Until then, Update keeps passing the level's script command list to
        /// m_pCScriptActions.
        /// </summary>
        private Boolean m_bOpeningSceneLoaded       = false;
        private Boolean m_bBlink                    = false;

        private SpriteFont m_pMoire24SpriteFont    = null;
        /// <summary>
        /// Draw measures and draws both the act title card and the map message with this bold font.
        /// </summary>
        private SpriteFont m_pMoireExtraBold36SpriteFont    = null;

        /// <summary>
        /// Initialize reads this once from the service locator; HandleInput and the stick helpers
        /// ask the locator again instead of reading this field.
        /// </summary>
        private PlayerIndex m_pPlayerIndex                  = PlayerIndex.One;

        /// <summary>
        /// Created only on the first LoadContent, so a later LoadContent reuses it. Map textures
        /// are loaded through the game's own content manager.
        /// </summary>
        private ContentManager m_pContentManager            = null;

        /// <summary>
        /// Map background. Its width is the basis of the camera clamp and of every world-to-screen
        /// X conversion. LoadContent leaves it holding the last map in MapList, and Draw replaces
        /// it with the selected map's texture on each drawn frame.
        /// </summary>
        private Texture2D m_pTrailerParkTexture             = null;
        /// <summary>
        /// Atlas texture used for the square overlay, location markers and padlocks. The vehicle,
        /// player and hamster ball helpers fetch the same atlas from the factory themselves.
        /// </summary>
        private Texture2D m_pGuiTexture                     = null;

        /// <summary>
        /// Taken once in LoadContent and used for text centring, the camera clamp and the scroll
        /// position.
        /// </summary>
        private Viewport m_pViewport;

        /// <summary>
        /// Runs the opening script and reports whether an act title card is showing. While the card
        /// shows, HandleInput ignores everything but pause and Update stops moving the player.
        /// </summary>
        private CScriptActions m_pCScriptActions        = null;

        /// <summary>
        /// Slots 1–4 hold the walking frames and slots 5–8 the ladder frames. DrawPlayer indexes
        /// this array with the player's animation frame and adds 4 for Up and Down, so climbing at
        /// frame 1 reads slot 5.
        /// </summary>
        private Rectangle[] m_recAvatarSource           = new Rectangle[9];
        /// <summary>
        /// Slot 0 is the standing sheep drawn when nobody rides it; while the player rides, the
        /// sheep's own frame indexes slots 1–8.
        /// </summary>
        private Rectangle[] m_recSheepSource            = new Rectangle[9];
        /// <summary>
        /// Indexed by HamsterBallEnum values, and also directly by the hamster ball's animation
        /// frame, so that frame has to be one of the Frames values.
        /// </summary>
        private Rectangle[] m_recHamsterBallSource      = new Rectangle[7];
        /// <summary>
        /// The atlas "Square" region, stretched to fill the darkness overlay and the message band.
        /// </summary>
        private Rectangle m_recLightsOverlay            = new Rectangle();
        /// <summary>
        /// Drawn at 0.2 scale over each location by DrawLocationMarkers.
        /// </summary>
        private Rectangle m_recLocationMarker           = new Rectangle();
        /// <summary>
        /// Padlock region, rotated about its own centre by DrawLocationLocks.
        /// </summary>
        private Rectangle m_recPaddleLockSource         = new Rectangle();
        private Rectangle m_recCubeVan                  = new Rectangle();
        private Rectangle m_recCubeVanTire              = new Rectangle();
        private Rectangle m_recBus                      = new Rectangle();
        private Rectangle m_recBusTire                  = new Rectangle();
        /// <summary>
        /// Band rectangle behind the map message, recomputed each frame the message shows.
        /// </summary>
        private Rectangle m_recScreenTarget             = new Rectangle();

        /// <summary>
        /// Camera X: the player's position clamped so the view never goes past the map's left or
        /// right edge. Only X is clamped; Y is copied but never used for scrolling.
        /// </summary>
        private Vector2 m_vecMapPosition                = new Vector2();
        /// <summary>
        /// Scratch position shared by Draw and its helpers. Each drawing step overwrites it before
        /// using it, so no value carries from one step to the next.
        /// </summary>
        private Vector2 m_vecPosition                   = new Vector2();
        /// <summary>
        /// Scratch origin shared by the same helpers. DrawPlayer relies on it still holding the
        /// avatar origin when it draws the sheep that nobody rides.
        /// </summary>
        private Vector2 m_vecOrigin                     = new Vector2();
        private Vector2 m_vecSheepPosition              = new Vector2();
        /// <summary>
        /// Screen position of the map's top-left corner. Draw computes it and passes it to every
        /// helper as the base for world-to-screen conversion.
        /// </summary>
        private Vector2 m_vecScrollPosition             = new Vector2();
        /// <summary>
        /// Set in LoadContent to 10% of the viewport width and height, e.g. (128, 72) on a 1280×720
        /// viewport.
        /// </summary>
        private Vector2 m_vecDebugPosition              = new Vector2();

        /// <summary>
        /// The level taken from the model locator right after LoadContent loads the level data; the
        /// map, player, lock and script data are all read through it.
        /// </summary>
        CLevel m_pCLevel = null;

        /// <summary>
        /// Created with the screen and initialized in Initialize.
        /// </summary>
        private CTruck m_pCTruck                        = new CTruck();
        /// <summary>
        /// Which way the padlock sway is moving: Right raises m_fPaddleLockAngle and Left lowers
        /// it, and each reverses at ±45.
        /// </summary>
        private DirectionType m_DirectionEnum               = DirectionType.Right;

        #endregion

        #region Constructor
        /// <summary>
        /// Opens the map positioned on the given level; positioning itself happens later, in
        /// LoadContent.
        /// </summary>
        public CTrailerParkScreen(Int32 iSelectedLevel)
        {
            m_iSelectedLevel = iSelectedLevel;

            this.Initialize();
        }

        /// <summary>
        /// Keeps the default level 1.
        /// </summary>
        public CTrailerParkScreen()
        {
            this.Initialize();
        }

        /// <summary>
        /// Setup shared by both constructors: half-second transitions in and out, the current
        /// player index and truck initialization. All content loading waits for LoadContent, once
        /// ScreenManager is available.
        /// </summary>
        private void Initialize()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

            m_fArrowPercentage = 0.0f;

            m_pPlayerIndex = VELRALIX.DerpOfDuty.Services.CServiceLocator.GetPlayerIndex();

            m_pCTruck.Initialize();
        }

        #endregion

        #region Operations

        public override void LoadContent()
        {
            // Created only on the first load, so calling LoadContent again keeps the same manager.
            if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // Snapshot of the viewport at load; later size changes are not seen by this screen.
            m_pViewport = ScreenManager.GraphicsDevice.Viewport;

            m_vecDebugPosition.X = ((float)m_pViewport.Width * 0.1f);
            m_vecDebugPosition.Y = ((float)m_pViewport.Height * 0.1f);

            // The ±0.4 thumbstick thresholds in the stick helpers apply to values filtered by the
            // circular dead zone set here.
            CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);

            m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
            m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);

            m_pGuiTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DODAtlas);

            // The square region becomes a solid rectangle when it is drawn stretched and tinted
            // black.
            m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Square");

            m_recAvatarSource[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Derp.Avatar-Walking.Right.01");
            m_recAvatarSource[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Derp.Avatar-Walking.Right.02");
            m_recAvatarSource[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Derp.Avatar-Walking.Right.03");
            m_recAvatarSource[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Derp.Avatar-Walking.Right.04");

            // The ladder frames sit exactly four slots after the walking frames, which
            // DrawPlayer's +4 offset for Up and Down depends on.
            m_recAvatarSource[5] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Clydes.Avatar-Ladder.Climbing.01");
            m_recAvatarSource[6] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Clydes.Avatar-Ladder.Climbing.02");
            m_recAvatarSource[7] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Clydes.Avatar-Ladder.Climbing.03");
            m_recAvatarSource[8] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Clydes.Avatar-Ladder.Climbing.04");

            m_recSheepSource[0] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight");
            m_recSheepSource[1] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight01");
            m_recSheepSource[2] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight02");
            m_recSheepSource[3] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight03");
            m_recSheepSource[4] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight04");
            m_recSheepSource[5] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight05");
            m_recSheepSource[6] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight06");
            m_recSheepSource[7] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight07");
            m_recSheepSource[8] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-BigSheepRight08");

            // Each hamster ball part goes into the slot its enum value names, so the array length
            // of 7 has to cover the largest of these values.
            m_recHamsterBallSource[(int)HamsterBallEnum.Background]     = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-HamsterBallBackground");
            m_recHamsterBallSource[(int)HamsterBallEnum.Frames1]        = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-TruckInBallRight-01");
            m_recHamsterBallSource[(int)HamsterBallEnum.Frames2]        = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-TruckInBallRight-02");
            m_recHamsterBallSource[(int)HamsterBallEnum.Frames3]        = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-TruckInBallRight-03");
            m_recHamsterBallSource[(int)HamsterBallEnum.Frames4]        = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-TruckInBallRight-04");
            m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundOuter] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-HamsterBallOuterForeground");
            m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundInner] = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Avatar-HamsterBallInnerForeground");

            m_recCubeVan = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Cube.Van");
            m_recCubeVanTire = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Cube.Van-Tire");

            m_recBus = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Bus");
            m_recBusTire = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Bus-Tire");

            m_recLocationMarker = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Hud - Head - Cross");
            m_recPaddleLockSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.DODAtlas, "Paddle.Lock");

            // The current level is unregistered before the level data is loaded again, so entering
            // this screen does not build on a previous level instance.
            CModelFactory.GetInstance().UnregisterLevel();
            
            CModelFactory.GetInstance().LoadLevel(ScreenManager.Game, "DERP.of.DUTY.Editor.Data");
            
            // Fetched after LoadLevel and then positioned on the selected level before anything
            // reads player or map data.
            m_pCLevel = CModelLocator.GetLevel();
            m_pCLevel.PositionLevel(m_iSelectedLevel);

            // Created and registered here; UnloadContent removes it again.
            CMiniGame pCMiniGame = new CMiniGame();

            pCMiniGame.Initialize();

            CModelLocator.Register(pCMiniGame);

            // Every map in the list is loaded and the field ends up holding the last one, which
            // keeps the Update camera clamp working before Draw switches to the selected map.
            foreach (CMap pCMap in m_pCLevel.MapList)
            {
                m_pTrailerParkTexture = ScreenManager.Game.Content.Load<Texture2D>(pCMap.FileName);
            }

            // Registered with the view locator; UnloadContent unregisters it.
            CParticleRenderer pCParticleRenderer = new CParticleRenderer(ScreenManager);

            pCParticleRenderer.Initialize();

            CViewLocator.Register(pCParticleRenderer);

            m_pCScriptActions = new CScriptActions();

            m_pCScriptActions.Initialize(ScreenManager);

            // Resetting elapsed time keeps the time spent loading from arriving as one large step
            // in the next Update.
            ScreenManager.Game.ResetElapsedTime();
        }

        public override void UnloadContent()
        {
            // Undoes the two registrations LoadContent makes, so reopening the screen registers
            // new instances.
            CModelLocator.UnregisterMiniGame();
            CViewLocator.UnregisterParticleRenderer();
        }

        /// <summary>
        /// Responds to user input.
        /// </summary>
        public override void HandleInput(CInputState pCInputState)
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
            // Read once per call and compared with the location the stick picks, to decide whether
            // a new destination is set.
            CLocation pCCurrentLocation = CModelLocator.GetLevel().GetPlayer().Location;
            CLocation pCDestinationLocation = null;
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            #region Start Button
            // Pause comes first; when it fires, nothing else is checked this frame.
            if (pCInputState.PauseGame(pPlayerIndex))
            {
                ScreenManager.AddScreen(new CPauseMenu());
            }
            #endregion
            else if (!pCLevel.IsEndOfDay && (!m_pCScriptActions.GetDisplayAct()) && (!CModelLocator.GetLevel().GetPlayer().IsMovementLocked))
            {
                #region A Button
                // This point is reached only when the day has not ended, no act card is showing
                // and the player's movement is not locked.
                if (pCInputState.IsMenuSelect(pPlayerIndex))
                {
                    // In trial mode with the trial over, A opens the purchase screen instead of
                    // entering a location.
                    if ((CGuideService.IsTrialMode()) && (pCPlayer.TrialIsOver))
                    {
                        ScreenManager.AddScreen(new CPurchaseScreen());
                    }
                    else if ((pCPlayer.Location != null) && (pCPlayer.Location.GetActiveStage() != null) && (pCPlayer.Location.Locked <= 0))
                    {
                        // Entering needs a current location with an active stage and a Locked
                        // count of zero or less. An unlocked location without an active stage
                        // falls through every branch, so A does nothing there.
                        if (pCPlayer.Location.GetActiveStage().PlayEntrySound)
                        {
                            CAudioRenderer.PlaySoundInstance("Door.Opens.And.Shuts", false, 1.0f);
                        }

                        // The trailer screen is pushed on top of this one, and the level is
                        // flagged as being in a trailer.
                        ScreenManager.AddScreen(new CTrailerScreen(pCPlayer.Location));
                        pCLevel.InTrailer = true;
                    }
                    else if ((pCPlayer.Location != null) && (pCCurrentLocation.Locked > 0))
                    {
                        // A locked location only plays the locked voice line.
                        CAudioRenderer.PlaySoundInstance("Derp.Says.Locked", false, 0.8f);
                    }
                }
                #endregion
                else
                {
                    // At a location, the stick picks a neighbouring location; between locations
                    // (Location is null), it can only reverse the walk.
                    if (pCPlayer.Location != null)
                    {
                        pCDestinationLocation = SelectTargetLocation(pCInputState);

                        // SelectTargetLocation returns the current location when the delay has not
                        // passed or no neighbour qualifies, and this test keeps those frames from
                        // setting a destination.
                        if (pCCurrentLocation != pCDestinationLocation)
                        {
                            pCPlayer.SetPlayersDestination(pCDestinationLocation);
                        }
                    }
                    else
                    {
                        ChangeDirection(pCInputState);
                    }
                }
            }
        }

        /// <summary>
        /// While the player walks between locations, pushing the stick against the current heading
        /// reverses it. The down test is separate from the up/right/left chain, so a diagonal can
        /// reach the X tests too: with Y -0.5, X 0.5 and the player heading Left, the down test
        /// fails (not heading Up) and the right test reverses. This method only reads the 100 ms
        /// input delay and never resets it.
        /// </summary>
        private void ChangeDirection(CInputState pCInputState)
        {
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();
            Boolean bThumbStickMoved = false;
            Single fTargetAngle = 0.0f;
            Single fPlayerTargetAngle = 0.0f;
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();

            if (m_tsInputDelay >= TimeSpan.FromMilliseconds(100.0f))
            {
                
                // Set defaults
                fPlayerTargetAngle = MathHelper.ToRadians(90.0f);



                // XNA thumbstick Y is positive upward, so this is the stick pushed down while the
                // player heads Up.
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f)
                {
                    if (pCPlayer.GetDirection() == DirectionType.Up)
                    {
                        fTargetAngle = MathHelper.ToRadians(180.0f);
                        bThumbStickMoved = true;
                    }
                }

                // A new if starts here, so a stick pushed down still goes on to the X tests below.
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
                {
                    if (pCPlayer.GetDirection() == DirectionType.Down)
                    {
                        fTargetAngle = MathHelper.ToRadians(0.0f);
                        bThumbStickMoved = true;
                    }
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f)
                {
                    if (pCPlayer.GetDirection() == DirectionType.Left)
                    {
                        fTargetAngle = MathHelper.ToRadians(90.0f);
                        bThumbStickMoved = true;
                    }
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                {
                    if (pCPlayer.GetDirection() == DirectionType.Right)
                    {
                        fTargetAngle = MathHelper.ToRadians(270.0f);
                        bThumbStickMoved = true;
                    }
                }
            }
            
            // Reverses at most once per call, however many of the tests above matched.
            if (bThumbStickMoved)
            {
                pCPlayer.ReverseDirection();
            } // End ThumbStick Moved condition
        }

        /// <summary>
        /// Finds the connected location the stick points at. The stick sets a target angle: up 0°,
        /// right 90°, down 180° and left 270°, converted to radians. Each neighbour's angle from
        /// the current location is compared with that target, and the smallest absolute difference
        /// under 90° wins. The method returns the current location when the delay has not passed,
        /// the stick is centred, or no neighbour lies within 90°.
        /// </summary>
        private CLocation SelectTargetLocation(CInputState pCInputState)
        {
            Boolean bThumbStickMoved = false;
            Single fTargetAngle = 0.0f;
            Single fPlayerTargetAngle = 0.0f;
            Single fAngleBetweenPoints = 0.0f;
            Single fAngleDifference = 0.0f;
            CLevel pCLevel = CModelLocator.GetLevel();
            CLocation pCCurrentLocation = pCLevel.GetPlayer().Location;
            CLocation pSelectedLocation = pCLevel.GetPlayer().Location;
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            if (m_tsInputDelay >= TimeSpan.FromMilliseconds(100.0f))
            {
                // Set defaults
                fPlayerTargetAngle = MathHelper.ToRadians(90.0f);


                // Down is tested on its own, so with Y -0.5 and X 0.6 the target is first set to
                // 180° and then overwritten with 90° below. Right or left beats down, and up beats
                // right and left.
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f)
                {
                    fTargetAngle = MathHelper.ToRadians(180.0f);
                    bThumbStickMoved = true;
                }

                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
                {
                    fTargetAngle = MathHelper.ToRadians(0.0f);
                    bThumbStickMoved = true;
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f)
                {
                    fTargetAngle = MathHelper.ToRadians(90.0f);
                    bThumbStickMoved = true;
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
                {
                    fTargetAngle = MathHelper.ToRadians(270.0f);
                    bThumbStickMoved = true;
                }

                if (bThumbStickMoved)
                {
                    // foreach evaluates the starting location's list once, so reassigning
                    // pSelectedLocation inside the loop does not change what is iterated.
                    foreach (CLocation pLocation in pSelectedLocation.ConnectedLocationList)
                    {
                        // Skips the entry that is the current best, including the starting
                        // location if its own list contains it.
                        if (pSelectedLocation != pLocation)
                        {
                            if ((pCLevel.GetPlayer().Location == pCCurrentLocation) ||
                                (pCLevel.GetPlayer().Location == pLocation))
                            {
                                // Angle from the current location to this candidate; its absolute
                                // difference from the stick's target is the score.
                                fAngleBetweenPoints = CVectorUtility.CalculateAngleBetween(pCCurrentLocation.Position, pLocation.Position);

                                // Calculate the angle difference between our definitions and target
                                fAngleDifference = CVectorUtility.CalculateAngleDifference(fAngleBetweenPoints, fTargetAngle);

                                // Make sure the angle difference is a positive from don't care direction
                                fAngleDifference = Math.Abs(fAngleDifference);

                                // Compare the current locations position to determine if direction is correct to node
                                if (fAngleDifference < fPlayerTargetAngle)
                                {
                                    // The comparison is strict, so on a tie the earlier neighbour
                                    // in the list is kept. Example, pushing right: neighbours 70°
                                    // and 30° off in that order; 70 < 90 makes the first the best,
                                    // then 30 < 70 replaces it, and a neighbour 100° off is never
                                    // chosen.
                                    fPlayerTargetAngle = fAngleDifference;
                                    pSelectedLocation = pLocation;
                                }
                            } // End valid position
                        } // End Active Node Condition
                    } // End For Each Location

                    // The delay resets whenever the stick was pushed, even if no neighbour
                    // matched, so the next selection needs another 100 ms.
                    m_tsInputDelay = TimeSpan.Zero;
                } // End ThumbStick Moved condition
            }

            return pSelectedLocation;
        }

        /// <summary>
        /// Exits the screen.
        /// </summary>
        protected virtual void OnCancel()
        {
            // The event-handler overload below forwards here, so an override of this method covers
            // both ways of cancelling.
            ExitScreen();
        }


        /// <summary>
        /// Event handler that exits the screen.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            // Adapts OnCancel to the event-handler signature.
            OnCancel();
        }

        #endregion

        #region Update and Draw

        public override void Update(
            GameTime pGameTime,
            Boolean otherScreenHasFocus,
            Boolean coveredByOtherScreen)
        {
            // The player is fetched before base.Update and used for sounds, movement, the hamster
            // ball and the camera.
            CPlayer pPlayer = m_pCLevel.GetPlayer();

            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Everything below runs only while the screen is active and in the Active state;
            // otherwise timers, player movement, the camera and the padlock sway hold still.
            if (IsActive && (ScreenState == VELRALIX.DerpOfDuty.GSM.Screens.ScreenState.Active))
            {
                m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;

                // The test is strictly more than one second, and the reset discards the excess, so
                // each blink phase lasts slightly over a second.
                if (m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(1000.0f))
                {
                    if (m_bBlink)
                    {
                        m_bBlink = false;
                    }
                    else
                    {
                        m_bBlink = true;
                    }

                    m_tsBlinkTimerDelay = TimeSpan.Zero;
                }

                // Feeds the 100 ms stick gate read by HandleInput's helpers.
                m_tsInputDelay += pGameTime.ElapsedGameTime;

                // GetExecuteCommands is checked before any script update this frame. Once it
                // reports false while the scene is not yet loaded, the flag latches and this
                // screen stops calling the script Update.
                if ((!m_bOpeningSceneLoaded) && (!m_pCScriptActions.GetExecuteCommands()))
                {
                    m_bOpeningSceneLoaded = true;
                }
                else if(!m_bOpeningSceneLoaded)
                {
                    m_pCScriptActions.Update(pGameTime, m_pCLevel.ScriptCommandList, null);
                }

                // Checked every active frame, so the map music starts again whenever it has
                // stopped and music is enabled.
                if (CAudioRenderer.IsMusicEnabled())
                {
                    if (!CAudioRenderer.IsMusicPlaying("Episode.3.Map.Music"))
                    {
                        CAudioRenderer.PlayXactMusic("Episode.3.Map.Music", 100.0f);
                    }
                }

                CAudioRenderer.CleanUpVoiceOverFiles();

                // Player movement and its step sounds pause when the day has ended, an act card is
                // showing or the level is dark.
                if ((!m_pCLevel.IsEndOfDay) &&
                    (!m_pCScriptActions.GetDisplayAct()) &&
                    (!m_pCLevel.IsDark))
                {
                    // When both sounds are reported in the same frame, the footstep plays and the
                    // ladder step does not.
                    if (pPlayer.GetFootstepSound())
                    {
                        CAudioRenderer.PlaySound("Footstep");
                    }
                    else if (pPlayer.GetLadderSound())
                    {
                        CAudioRenderer.PlaySound("Ladder.Step");
                    }

                    pPlayer.Update(pGameTime);
                }


                // The ball is updated only when the player has one and it is visible.
                if (pPlayer.HamsterBall != null)
                {
                    if (pPlayer.HamsterBall.Visible)
                    {
                        pPlayer.HamsterBall.Update(pGameTime);
                    }
                }

                // Why? Because l and r and out of bounds exceptions. that's why!
                m_vecMapPosition = pPlayer.GetPosition();

                // Clamp example with a 2560-wide map and a 1280-wide viewport: the minimum is
                // -1280 + 640 = -640 and the maximum is 1280 - 640 = 640. Player X is measured
                // from the map's centre, so X 900 becomes 640. If the viewport is wider than the
                // map, the minimum exceeds the maximum and the second clamp decides.
                if (m_vecMapPosition.X < (-m_pTrailerParkTexture.Width * 0.5f) + (m_pViewport.Width * 0.5f))
                {
                    m_vecMapPosition.X = (-m_pTrailerParkTexture.Width * 0.5f) + (m_pViewport.Width * 0.5f);
                }

                if (m_vecMapPosition.X > (m_pTrailerParkTexture.Width * 0.5f) - (m_pViewport.Width * 0.5f))
                {
                    m_vecMapPosition.X = (m_pTrailerParkTexture.Width * 0.5f) - (m_pViewport.Width * 0.5f);
                }

                // Wraps after about 50 updates.
                m_fArrowPercentage += 0.02f;

                if (m_fArrowPercentage >= 1.0f)
                {
                    m_fArrowPercentage = 0.0f;
                }

                // Moves one degree per update from 0 up to 45, down to -45 and back up, so a full
                // swing takes about 180 updates.
                if(m_DirectionEnum == DirectionType.Right)
                {
                    m_fPaddleLockAngle += 1.0f;
                    
                    if(m_fPaddleLockAngle >= 45.0f)
                    {
                        m_DirectionEnum = DirectionType.Left;
                    }
                }
                else if (m_DirectionEnum == DirectionType.Left)
                {
                    m_fPaddleLockAngle -= 1.0f;

                    if (m_fPaddleLockAngle <= -45.0f)
                    {
                        m_DirectionEnum = DirectionType.Right;
                    }
                }
            } // End Active Screen Condition
        }

        public override void Draw(GameTime pGameTime)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            
            // Draw accumulates this regardless of screen state, so for the first second after
            // drawing starts this screen shows nothing.
            m_tsInitialDisplayDelay += pGameTime.ElapsedGameTime;

            if (m_tsInitialDisplayDelay >= TimeSpan.FromMilliseconds(1000.0f))
            {
                // Default centre; the act text and message branches overwrite it before they use
                // it.
                m_vecPosition.X = (float)m_pViewport.Width * 0.5f;
                m_vecPosition.Y = (float)m_pViewport.Height * 0.5f;

                // Loaded on each drawn frame from the selected map. XNA's ContentManager returns
                // the cached asset for a name already loaded, so a change of SelectedMap takes
                // effect without reloading the file every frame.
                m_pTrailerParkTexture = ScreenManager.Game.Content.Load<Texture2D>(m_pCLevel.SelectedMap.FileName);

                // Example with a 2560×1440 map, a 1280×720 viewport and camera X 0: X = -1280 +
                // 640 - 0 = -640 and Y = -720 + 360 = -360, which centres the map. Camera X 640
                // gives X -1280, which puts the map's right edge on the viewport's right edge.
                m_vecScrollPosition.X = (-m_pTrailerParkTexture.Width * 0.5f) + (m_pViewport.Width * 0.5f) - m_vecMapPosition.X;
                m_vecScrollPosition.Y = -m_pTrailerParkTexture.Height * 0.5f + m_pViewport.Height * 0.5f;

                // The map is painted first; the call order below sets the layering, with later
                // draws on top.
                pSpriteBatch.Draw(m_pTrailerParkTexture, m_vecScrollPosition, Color.White * TransitionAlpha);

                #region Derps Trailer
                // Each helper converts world X as scroll X + half the map width + world X, and
                // uses world Y unchanged as screen Y.
                if (m_pCLevel.GetPlayer().IsCubeVanVisible)
                {
                    DrawCubeVan(pGameTime, m_vecScrollPosition);
                }
                #endregion

                #region Scoops Bus
                if (m_pCLevel.GetPlayer().IsBusVisible)
                {
                    DrawBus(pGameTime, m_vecScrollPosition);
                }
                #endregion

                #region Location Before Player
                // Padlocks are drawn before the player, so the player passes in front of them.
                DrawLocationLocks(pGameTime, m_vecScrollPosition);
                #endregion

                #region Player
                if (m_pCLevel.GetPlayer().IsAvatarVisible)
                {
                    DrawPlayer(pGameTime, m_vecScrollPosition);
                }
                #endregion

                #region Hamster Ball After Player
                // No null or visibility test here; DrawHamsterBall checks Visible itself.
                DrawHamsterBall(pGameTime, m_vecScrollPosition);
                #endregion

                #region Dark Level
                // Covers a fixed 1280×720 area rather than the viewport size and is not faded with
                // TransitionAlpha.
                if (m_pCLevel.IsDark)
                {
                    pSpriteBatch.Draw(m_pGuiTexture,
                        new Rectangle(0, 0, 1280, 720), 
                        m_recLightsOverlay, Color.Black, 0.0f,
                        Vector2.Zero, SpriteEffects.None, 0.0f);
                }
                #endregion

                #region Screen Act
                if (m_pCScriptActions.GetDisplayAct())
                {
                    // Each string is centred horizontally by half its measured width. With
                    // LineSpacing 48 on a 720-high viewport, a title with a subtitle sits at Y 360
                    // - 72 = 288 with the subtitle at 360. A title alone sits at 360 - 24 = 336.
                    if (m_pCScriptActions.GetActSubTitle().Length > 0)
                    {
                        m_vecPosition.X = ((float)m_pViewport.Width * 0.5f) - m_pMoireExtraBold36SpriteFont.MeasureString(m_pCScriptActions.GetActTitle()).X * 0.5f;
                        m_vecPosition.Y = ((float)m_pViewport.Height * 0.5f) - ((float)m_pMoireExtraBold36SpriteFont.LineSpacing * 1.5f);
                        pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCScriptActions.GetActTitle().ToString(), m_vecPosition, Color.White * TransitionAlpha);

                        m_vecPosition.X = ((float)m_pViewport.Width * 0.5f) - m_pMoireExtraBold36SpriteFont.MeasureString(m_pCScriptActions.GetActSubTitle()).X * 0.5f;
                        m_vecPosition.Y = ((float)m_pViewport.Height * 0.5f);
                        pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCScriptActions.GetActSubTitle().ToString(), m_vecPosition, Color.White * TransitionAlpha);
                    }
                    else
                    {
                        m_vecPosition.X = ((float)m_pViewport.Width * 0.5f) - m_pMoireExtraBold36SpriteFont.MeasureString(m_pCScriptActions.GetActTitle()).X * 0.5f;
                        m_vecPosition.Y = ((float)m_pViewport.Height * 0.5f) - ((float)m_pMoireExtraBold36SpriteFont.LineSpacing * 0.5f);
                        pSpriteBatch.DrawString(m_pMoireExtraBold36SpriteFont, m_pCScriptActions.GetActTitle().ToString(), m_vecPosition, Color.White * TransitionAlpha);
                    }
                }
                #endregion

                #region Map Message
                // The band and message are drawn only while the level has a message to show.
                if (m_pCLevel.GetMapMessage().Length > 0)
                {
                    m_recScreenTarget.X = 0;
                    // On a 720-high viewport the band starts at 360 - 36 = 324 and is 72 high,
                    // spanning 45% to 55% of the height.
                    m_recScreenTarget.Y = (Int32)((float)m_pViewport.Height * 0.5f - (float)m_pViewport.Height * 0.05f);
                    m_recScreenTarget.Width = m_pViewport.Width;
                    m_recScreenTarget.Height = (Int32)((float)m_pViewport.Height * 0.1f);

                    pSpriteBatch.Draw(m_pGuiTexture,
                        m_recScreenTarget,
                        m_recLightsOverlay, Color.Black * TransitionAlpha, 0.0f,
                        Vector2.Zero, SpriteEffects.None, 0.0f);

                    m_vecPosition.X = (float)m_pViewport.Width * 0.5f;
                    m_vecPosition.Y = (float)m_pViewport.Height * 0.5f;

                    // The origin is half the measured text size truncated to whole pixels, so the
                    // message is centred on the viewport centre.
                    m_vecOrigin.X = (Int32)(m_pMoireExtraBold36SpriteFont.MeasureString(m_pCLevel.GetMapMessage()).X * 0.5f);
                    m_vecOrigin.Y = (Int32)(m_pMoireExtraBold36SpriteFont.MeasureString(m_pCLevel.GetMapMessage()).Y * 0.5f);

                    pSpriteBatch.DrawString(
                        m_pMoireExtraBold36SpriteFont, 
                        m_pCLevel.GetMapMessage(), 
                        m_vecPosition, 
                        Color.White * TransitionAlpha, 
                        0.0f, m_vecOrigin, 
                        1.0f, 
                        SpriteEffects.None, 
                        0.0f);
                }
                #endregion
            }
        }

        /// <summary>
        /// Draws the van body and then its two tires. The body is centred on the player's
        /// CubeVanPosition. Each tire sits at a fixed offset from that position multiplied by the
        /// van scale, so the tires stay attached as the van scales: at scale 0.5 the rear offset
        /// (-128, 80) becomes (-64, 40). Both tires rotate by CubeVanAngle, converted from degrees.
        /// </summary>
        private void DrawCubeVan(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Texture2D pTexture = VELRALIX.DerpOfDuty.Services.CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DODAtlas);
            Single fScale = m_pCLevel.GetPlayer().CubeVanScale;

            #region Trailer
            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + m_pCLevel.GetPlayer().CubeVanPosition.X;
            m_vecPosition.Y = m_pCLevel.GetPlayer().CubeVanPosition.Y;

            m_vecOrigin.X = ((Single)m_recCubeVan.Width * 0.5f);
            m_vecOrigin.Y = ((Single)m_recCubeVan.Height * 0.5f);

            // The body is drawn before the tires, so the tires lie over it.
            pSpriteBatch.Draw(
                pTexture,
                m_vecPosition, 
                m_recCubeVan,
                Color.White * TransitionAlpha, 
                0.0f, 
                m_vecOrigin, 
                fScale,
                SpriteEffects.None, 
                0.0f);
            #endregion

            #region Tires
            // The origin is recentred on the tire region, so each tire spins about its own centre.
            m_vecOrigin.X = ((Single)m_recCubeVanTire.Width * 0.5f);
            m_vecOrigin.Y = ((Single)m_recCubeVanTire.Height * 0.5f);

            Single fRotationRadians = MathHelper.ToRadians(m_pCLevel.GetPlayer().CubeVanAngle);

            m_vecPosition.Y = (m_pCLevel.GetPlayer().CubeVanPosition + (new Vector2(-128.0f, 80.0f) * fScale)).Y;
            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + (m_pCLevel.GetPlayer().CubeVanPosition + (new Vector2(-128.0f, 80.0f) * fScale)).X;

            pSpriteBatch.Draw(
                pTexture,
                m_vecPosition, 
                m_recCubeVanTire,
                Color.White * TransitionAlpha, 
                fRotationRadians, 
                m_vecOrigin, 
                fScale,
                SpriteEffects.None, 
                0.0f);

            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + (m_pCLevel.GetPlayer().CubeVanPosition + (new Vector2(149.0f, 82.0f) * fScale)).X;
            m_vecPosition.Y = (m_pCLevel.GetPlayer().CubeVanPosition + (new Vector2(149.0f, 82.0f) * fScale)).Y;

            pSpriteBatch.Draw(
                pTexture,
                m_vecPosition, 
                m_recCubeVanTire,
                Color.White * TransitionAlpha, 
                fRotationRadians, 
                m_vecOrigin, 
                fScale,
                SpriteEffects.None, 
                0.0f);
            #endregion
        }

        /// <summary>
        /// Works like DrawCubeVan with scale fixed at 1: the bus is centred on BusPosition, its
        /// tires sit at offsets (-154, 82) and (108, 82), and both rotate by BusAngle in degrees.
        /// </summary>
        private void DrawBus(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Texture2D pTexture = VELRALIX.DerpOfDuty.Services.CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DODAtlas);
            Single fScale = 1.0f;

            #region Trailer
            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + m_pCLevel.GetPlayer().BusPosition.X;
            m_vecPosition.Y = m_pCLevel.GetPlayer().BusPosition.Y;

            m_vecOrigin.X = ((Single)m_recBus.Width * 0.5f);
            m_vecOrigin.Y = ((Single)m_recBus.Height * 0.5f);

            // The body is drawn first and the tires are layered over it.
            pSpriteBatch.Draw(
                pTexture,
                m_vecPosition,
                m_recBus,
                Color.White * TransitionAlpha,
                0.0f,
                m_vecOrigin,
                fScale,
                SpriteEffects.None,
                0.0f);
            #endregion

            #region Tires
            m_vecOrigin.X = ((Single)m_recBusTire.Width * 0.5f);
            m_vecOrigin.Y = ((Single)m_recBusTire.Height * 0.5f);

            Single fRotationRadians = MathHelper.ToRadians(m_pCLevel.GetPlayer().BusAngle);

            m_vecPosition.Y = (m_pCLevel.GetPlayer().BusPosition + (new Vector2(-154.0f, 82.0f) * fScale)).Y;
            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + (m_pCLevel.GetPlayer().BusPosition + (new Vector2(-154.0f, 82.0f) * fScale)).X;

            pSpriteBatch.Draw(
                pTexture,
                m_vecPosition,
                m_recBusTire,
                Color.White * TransitionAlpha,
                fRotationRadians,
                m_vecOrigin,
                fScale,
                SpriteEffects.None,
                0.0f);

            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + (m_pCLevel.GetPlayer().BusPosition + (new Vector2(108.0f, 82.0f) * fScale)).X;
            m_vecPosition.Y = (m_pCLevel.GetPlayer().BusPosition + (new Vector2(108.0f, 82.0f) * fScale)).Y;

            pSpriteBatch.Draw(
                pTexture,
                m_vecPosition,
                m_recBusTire,
                Color.White * TransitionAlpha,
                fRotationRadians,
                m_vecOrigin,
                fScale,
                SpriteEffects.None,
                0.0f);
            #endregion
        }

        /// <summary>
        /// Draws the marker centred on every location of the selected map at 0.2 scale.
        /// </summary>
        private void DrawLocationMarkers(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            foreach (CLocation pCLocation in m_pCLevel.SelectedMap.LocationList)
            {
                m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCLocation.Position.X;
                m_vecPosition.Y = pCLocation.Position.Y;

                pSpriteBatch.Draw(
                    m_pGuiTexture,
                    m_vecPosition,
                    m_recLocationMarker,
                    Color.White * TransitionAlpha,
                    0.0f,
                    new Vector2(m_recLocationMarker.Width, m_recLocationMarker.Height) * 0.5f,
                    0.2f,
                    SpriteEffects.None,
                    0.0f);
            }
        }

        /// <summary>
        /// For each location with Locked above zero, the same test HandleInput uses for the locked
        /// sound, draws a padlock 50 pixels above the location. The padlock rotates about its
        /// centre by the current sway angle.
        /// </summary>
        private void DrawLocationLocks(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

            foreach (CLocation pCLocation in m_pCLevel.SelectedMap.LocationList)
            {
                if (pCLocation.Locked > 0)
                {
                    m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCLocation.Position.X;
                    m_vecPosition.Y = pCLocation.Position.Y - 50.0f;

                    pSpriteBatch.Draw(
                        m_pGuiTexture,
                        m_vecPosition,
                        m_recPaddleLockSource,
                        Color.White * TransitionAlpha,
                        MathHelper.ToRadians(m_fPaddleLockAngle),
                        new Vector2(m_recPaddleLockSource.Width, m_recPaddleLockSource.Height) * 0.5f,
                        1.0f,
                        SpriteEffects.None,
                        0.0f);
                }
            }
        }

        /// <summary>
        /// Draws the avatar, or the sheep when the player rides it, anchored at the player's
        /// position, and then the sheep standing at its own position when nobody rides it.
        /// </summary>
        private void DrawPlayer(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            CPlayer pCPlayer = m_pCLevel.GetPlayer();
            Texture2D pTexture = VELRALIX.DerpOfDuty.Services.CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DODAtlas);

            m_vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCPlayer.GetPosition().X;
            m_vecPosition.Y = pCPlayer.GetPosition().Y;

            // The sheep has its own world position, converted the same way as the player's.
            m_vecSheepPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCPlayer.GetSheepPosition().X;
            m_vecSheepPosition.Y = pCPlayer.GetSheepPosition().Y;


            #region InTrailer
            // Both branches draw the same sprites. Only the between-locations branch records
            // FlipSheep, so the standing sheep faces the last horizontal direction the player rode
            // in between locations.
            if (pCPlayer.Location != null)
            {
                switch (pCPlayer.GetDirection())
                {
                    case DirectionType.Right:
                        // The origin is the frame's horizontal centre, two pixels above its
                        // bottom, so the sprite stands on the position. A ridden sheep is drawn
                        // with this same origin.
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2);

                        if (pCPlayer.MountedSheep && pCPlayer.EnableSheep)
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        break;
                    // Left mirrors the same walking frames rather than using separate ones.
                    case DirectionType.Left:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2);

                        if (pCPlayer.MountedSheep && pCPlayer.EnableSheep)
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                        }
                        else
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                        }
                        break;
                    // Up and Down both use the ladder frames four slots later and never draw the
                    // sheep, even when it is ridden.
                    case DirectionType.Up:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2);

                        pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        break;
                    case DirectionType.Down:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2);

                        pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        break;
                }
            }
            #endregion

            #region InbetweenSpaces
            else
            {
                switch (pCPlayer.GetDirection())
                {
                    case DirectionType.Right:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2);

                        if (pCPlayer.MountedSheep && pCPlayer.EnableSheep)
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                            // Records the facing so the standing sheep is drawn unflipped after
                            // the player dismounts.
                            pCPlayer.FlipSheep = false;
                        }
                        else
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        }
                        break;
                    case DirectionType.Left:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame()].Height - 2);

                        if (pCPlayer.MountedSheep && pCPlayer.EnableSheep)
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recSheepSource[pCPlayer.GetSheep().GetFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                            // Records the facing so the standing sheep is drawn mirrored after the
                            // player dismounts.
                            pCPlayer.FlipSheep = true;
                        }
                        else
                        {
                            pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame()], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.FlipHorizontally, 0.0f);
                        }
                        break;
                    case DirectionType.Up:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2);

                        pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        break;
                    case DirectionType.Down:
                        m_vecOrigin.X = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Width * 0.5f);
                        m_vecOrigin.Y = (m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4].Height - 2);

                        pSpriteBatch.Draw(pTexture, m_vecPosition, m_recAvatarSource[pCPlayer.GetAnimationFrame() + 4], Color.White * TransitionAlpha, 0.0f, m_vecOrigin, 1.0f, SpriteEffects.None, 0.0f);
                        break;
                }
            } // End segmented condition
            #endregion

            #region Sheep
            // The standing sheep is drawn only when nobody rides it. It uses slot 0 and whatever
            // origin the switch above computed from the avatar frame.
            if ((pCPlayer.MountedSheep == false) && pCPlayer.EnableSheep)
            {
                if (pCPlayer.FlipSheep == false)
                {
                    pSpriteBatch.Draw(
                        pTexture,
                        m_vecSheepPosition,
                        m_recSheepSource[0],
                        Color.White * TransitionAlpha,
                        0.0f,
                        m_vecOrigin,
                        1.0f,
                        SpriteEffects.None,
                        0.0f);
                }
                else
                {
                    pSpriteBatch.Draw(
                        pTexture,
                        m_vecSheepPosition,
                        m_recSheepSource[0],
                        Color.White * TransitionAlpha,
                        0.0f,
                        m_vecOrigin,
                        1.0f,
                        SpriteEffects.FlipHorizontally,
                        0.0f);
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws the hamster ball in four layers: a background rotated by the ball's Rotation in
        /// degrees, the truck animation frame, an outer foreground with the same rotation, and an
        /// inner foreground with none. It uses local vectors rather than the shared scratch fields.
        /// </summary>
        private void DrawHamsterBall(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
            Color pArrowTintColor = new Color(255, 255, 255) * TransitionAlpha;
            Color pTintColor = new Color(255, 255, 255) * TransitionAlpha;
            Viewport pCViewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 vecOrigin = new Vector2();
            Vector2 vecPosition = new Vector2();
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pPlayer = pCLevel.GetPlayer();
            CHamsterBall pCHamsterBall = pPlayer.HamsterBall;

            if (pCHamsterBall.Visible)
            {
                Texture2D pTexture = VELRALIX.DerpOfDuty.Services.CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.DODAtlas);

                vecOrigin.X = ((Single)m_recHamsterBallSource[(int)HamsterBallEnum.Background].Width * 0.5f);
                vecOrigin.Y = ((Single)m_recHamsterBallSource[(int)HamsterBallEnum.Background].Height * 0.5f);

                vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCHamsterBall.Position.X;
                // The ball layers are centred 90 pixels above the ball's position, while the truck
                // frame is anchored at that position, 11 pixels above the frame's bottom.
                vecPosition.Y = pCHamsterBall.Position.Y - 90.0f;

                pSpriteBatch.Draw(
                    pTexture, 
                    vecPosition, 
                    m_recHamsterBallSource[(int)HamsterBallEnum.Background], 
                    pTintColor,
                    MathHelper.ToRadians(pCHamsterBall.Rotation), 
                    vecOrigin, 
                    1.0f, 
                    SpriteEffects.None, 
                    0.0f);

                vecOrigin.X = ((Single)m_recHamsterBallSource[pCHamsterBall.GetAnimationFrame()].Width * 0.5f);
                vecOrigin.Y = (m_recHamsterBallSource[pCHamsterBall.GetAnimationFrame()].Height - 11);

                vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCHamsterBall.Position.X;
                vecPosition.Y = pCHamsterBall.Position.Y;

                // The truck is drawn unflipped while the ball is at or left of the player, and
                // mirrored when it is to the right.
                if (pCHamsterBall.Position.X <= pPlayer.GetPosition().X)
                {
                    pSpriteBatch.Draw(
                        pTexture, 
                        vecPosition, 
                        m_recHamsterBallSource[pCHamsterBall.GetAnimationFrame()], 
                        pTintColor, 
                        0.0f, 
                        vecOrigin, 
                        1.0f, 
                        SpriteEffects.None, 
                        0.0f);
                }
                else
                {
                    pSpriteBatch.Draw(
                        pTexture, 
                        vecPosition, 
                        m_recHamsterBallSource[pCHamsterBall.GetAnimationFrame()], 
                        pTintColor, 
                        0.0f, 
                        vecOrigin, 
                        1.0f, 
                        SpriteEffects.FlipHorizontally, 
                        0.0f);
                }

                // The outer foreground is rotated like the background; the inner foreground below
                // is drawn without rotation.
                vecOrigin.X = ((Single)m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundOuter].Width * 0.5f);
                vecOrigin.Y = ((Single)m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundOuter].Height * 0.5f);

                vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCHamsterBall.Position.X;
                vecPosition.Y = pCHamsterBall.Position.Y - 90.0f;

                pSpriteBatch.Draw(
                    pTexture, 
                    vecPosition, 
                    m_recHamsterBallSource[(Int32)HamsterBallEnum.ForegroundOuter], 
                    pTintColor,
                    MathHelper.ToRadians(pCHamsterBall.Rotation), 
                    vecOrigin, 
                    1.0f, 
                    SpriteEffects.None, 
                    0.0f);

                // Drawn last, so it sits over every other hamster ball layer.
                vecOrigin.X = ((Single)m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundInner].Width * 0.5f);
                vecOrigin.Y = ((Single)m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundInner].Height * 0.5f);

                vecPosition.X = vecScrollPosition.X + (m_pTrailerParkTexture.Width * 0.5f) + pCHamsterBall.Position.X;
                vecPosition.Y = pCHamsterBall.Position.Y - 90.0f;

                pSpriteBatch.Draw(
                    pTexture, 
                    vecPosition, 
                    m_recHamsterBallSource[(int)HamsterBallEnum.ForegroundInner], 
                    pTintColor,
                    0.0f, 
                    vecOrigin, 
                    1.0f, 
                    SpriteEffects.None, 
                    0.0f);
            }
        }
        #endregion
    }
}
