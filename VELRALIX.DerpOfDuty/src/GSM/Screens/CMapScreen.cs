/*
 * Displays the selected level's map and lets the player adjust one location on it. The left stick
 * scrolls the map texture sideways, the right stick nudges the location passed to the constructor,
 * and A or B closes the screen. Draw places the map, a HUD with the LB and RB icons around the
 * current step size, and a marker for every location on the map: red for the chosen one, with its
 * coordinates and OID/name underneath. DrawLines then joins connected locations. Update
 * accumulates m_tsDialogDelay, which HandleInput uses to limit location moves to one per 100
 * milliseconds. Location X is measured from the map's center, while Y is in screen pixels.
 */
using System;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.SpriteSheet.Runtime;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    /// <summary>
    /// This screen shows the selected map with its locations and the
    /// connections between them, and lets the player move a location.
    /// </summary>
    internal class CMapScreen : IGameScreen
    {
        #region Variables

        private SpriteFont m_pMoireExtraBold18SpriteFont;

        private ContentManager m_pContentManager;
        /// <summary>
        /// Time since the last accepted right-stick move or shoulder press. Update adds elapsed
        /// game time to it. HandleInput reads the shoulder buttons, the right stick and left Y only
        /// once it reaches 100 ms, and each handled branch resets it to zero.
        /// </summary>
        private TimeSpan m_tsDialogDelay = TimeSpan.Zero;

        private Texture2D m_pTexture;

        private Texture2D m_pMapTexture;

        /// <summary>
        /// Source rectangles inside the Gui sprite sheet for the location marker and the LB/RB
        /// icons, filled in LoadContent.
        /// </summary>
        private Rectangle m_recLocationMarker = new Rectangle();

        private Rectangle m_recButtonLB = new Rectangle();
        private Rectangle m_recButtonRB = new Rectangle();
        /// <summary>
        /// Horizontal scroll offset of the map; X stays within plus or minus (map width − viewport
        /// width) / 2, and Y is never changed.
        /// </summary>
        private Vector2 m_vecPosition = Vector2.Zero;

        private PlayerIndex m_pPlayerIndex;
        /// <summary>
        /// Pixels a location moves per accepted right-stick step; the value is also printed between
        /// the LB and RB icons.
        /// </summary>
        private int m_iPixelSpeed = 4;

        /// <summary>
        /// The location being moved; Draw compares references against it to pick the red marker.
        /// </summary>
        private CLocation m_pCLocation;

        #endregion


        #region Properties

        #endregion


        #region Constructors


        /// <summary>
        /// Constructor.
        /// </summary>
        public CMapScreen(CLocation pCLocation)
        {
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
            m_pCLocation = pCLocation;
        }


        public override void LoadContent ()
        {
 	        if (m_pContentManager == null)
            {
                m_pContentManager = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            // With no dead zone applied here, the ±0.4 thresholds in HandleInput decide when a
            // stick counts as pushed.
            CInputState.SetGamePadDeadZone( GamePadDeadZone.None );

            m_pMoireExtraBold18SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold18SpriteFont);

            // The map image is chosen by the level's selected map; its width sets the scroll range
            // and the X limits for locations.
            m_pMapTexture = ScreenManager.Game.Content.Load<Texture2D>(CModelLocator.GetLevel().SelectedMap.FileName);

                        Game pGame = ScreenManager.Game;

            // The Gui sheet is loaded through the game's content manager, and the marker and LB/RB
            // rectangles are taken from it by name.
            CSpriteSheet pCSpriteSheet = pGame.Content.Load<CSpriteSheet>(@"Sprite Sheets\Gui");
            m_pTexture = pCSpriteSheet.GetTexture();
            m_recLocationMarker = pCSpriteSheet.SourceRectangle("Hud - Head - Cross");
            m_recButtonLB = pCSpriteSheet.SourceRectangle("Button-LB");
            m_recButtonRB = pCSpriteSheet.SourceRectangle("Button-RB");


            // once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            this.ScreenManager.Game.ResetElapsedTime();
        }


        /// <summary>
        /// Unload graphics content used by the game.
        /// </summary>
        public override void UnloadContent()
        {
        }
        #endregion


        #region Update and Draw

        public override void  HandleInput(CInputState pCInputState)
        {
            PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

            Viewport pViewport = this.ScreenManager.GraphicsDevice.Viewport;

            Vector2 vecNewLocation = new Vector2();

            #region [ Scroll ]
       
            #region GamePad ThumbStick

            #region [ Left ]
            // Left stick X scrolls 8 pixels per call with no delay. Because this is the first
            // branch of the chain, the right stick and shoulder buttons are ignored while it is
            // pushed beyond 0.4.
            if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X < -0.4f)
            {
                m_vecPosition.X -= 8;

                // Keeps the map's left edge from moving right of the viewport's left edge: for a
                // 2560-wide map on a 1280 viewport the floor is −1280 + 640 = −640.
                if (m_vecPosition.X < -m_pMapTexture.Width * 0.5f + pViewport.Width * 0.5f )
                {
                    m_vecPosition.X = -m_pMapTexture.Width * 0.5f + pViewport.Width * 0.5f;
                }
            }
            else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.X > 0.4f)
            {
                m_vecPosition.X += 8;

                // Mirror clamp: at +640 in the same example, the map's right edge sits on the
                // viewport's right edge.
                if (m_vecPosition.X > m_pMapTexture.Width * 0.5f - pViewport.Width * 0.5f)
                {
                    m_vecPosition.X = m_pMapTexture.Width * 0.5f - pViewport.Width * 0.5f;
                }
            }
            else if (m_tsDialogDelay >= TimeSpan.FromMilliseconds(100))
            {
                #region [ Buttons ]
                // Shoulder presses only restart the delay here; m_iPixelSpeed keeps its value.
                if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.LeftShoulder == ButtonState.Pressed)
                {
                    m_tsDialogDelay = TimeSpan.Zero;
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.RightShoulder == ButtonState.Pressed)
                {
                    m_tsDialogDelay = TimeSpan.Zero;
                }
                #endregion

                #region [ Move Location ]
                #region [ Right ]

                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.X < -0.4f)
                {
                    // Right stick X moves the location by m_iPixelSpeed. X is clamped to ±half the
                    // map width because location X is measured from the map's center. X is tested
                    // before Y, so a diagonal push moves the location only horizontally.
                    vecNewLocation = m_pCLocation.Position + new Vector2(-m_iPixelSpeed, 0);

                    if (vecNewLocation.X < -m_pMapTexture.Width * 0.5f)
                    {
                        vecNewLocation.X = -m_pMapTexture.Width * 0.5f;
                    }

                    m_pCLocation.Position = vecNewLocation;

                    m_tsDialogDelay = TimeSpan.Zero;                    
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.X > 0.4f)
                {
                    vecNewLocation = m_pCLocation.Position + new Vector2(m_iPixelSpeed, 0);

                    if (vecNewLocation.X > m_pMapTexture.Width * 0.5f)
                    {
                        vecNewLocation.X = m_pMapTexture.Width * 0.5f;
                    }

                    m_pCLocation.Position = vecNewLocation;

                    m_tsDialogDelay = TimeSpan.Zero;
                }
                #endregion

                #region [ Down ]
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.Y < -0.4f)
                {
                    // Screen Y grows downward, so pushing the stick down adds to Y; the limit is
                    // the viewport height, not the map height.
                    vecNewLocation = m_pCLocation.Position + new Vector2(0, +m_iPixelSpeed);

                    if (vecNewLocation.Y > pViewport.Height)
                    {
                        vecNewLocation.Y = pViewport.Height;
                    }

                    m_pCLocation.Position = vecNewLocation;

                    m_tsDialogDelay = TimeSpan.Zero;
                }
                #endregion

                #region [ Up ]

                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Right.Y > 0.4f)
                {
                    vecNewLocation = m_pCLocation.Position + new Vector2(0, -m_iPixelSpeed);

                    // Y is kept from going above the top of the screen.
                    if (vecNewLocation.Y < 0)
                    {
                        vecNewLocation.Y = 0;
                    }

                    m_pCLocation.Position = vecNewLocation;

                    m_tsDialogDelay = TimeSpan.Zero;
                }
                #endregion
                #endregion

                #region [ Up/Down ]
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y < -0.4f)
                {
                    // Left stick Y only restarts the delay, and only when left X is inside ±0.4.
                    m_tsDialogDelay = TimeSpan.Zero;
                }
                else if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].ThumbSticks.Left.Y > 0.4f)
                {
                    m_tsDialogDelay = TimeSpan.Zero;
                }
                #endregion

            }
            #endregion

            #endregion

            #endregion


            #region GamePad Buttons

            #region [ GamePad Buttons B ]
            // B and A both act on the press edge, pressed now and released in the previous state,
            // so holding a button exits once instead of on every call.
            if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.B == ButtonState.Pressed)
            {
                if (pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.B == ButtonState.Released)
                {
                    ExitScreen();
                }

            }
            #endregion

            #region [ GamePad Buttons A ]
            if (pCInputState.CurrentGamePadStates[(int)pPlayerIndex].Buttons.A == ButtonState.Pressed)
            {
                if (pCInputState.LastGamePadStates[(int)pPlayerIndex].Buttons.A == ButtonState.Released)
                {
                    ExitScreen();
                }
            }
            #endregion

            #endregion
        }


        /// <summary>
        /// Virtual so a derived screen can change what cancelling does; by default it just exits.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }


        /// <summary>
        /// Event-handler signature that forwards to the virtual OnCancel so it can be attached to
        /// an event; sender and args are ignored.
        /// </summary>
        protected void OnCancel(object sender, EventArgs e)
        {
            OnCancel();
        }
        #endregion




        #region UpdateAndDraw

        /// <summary>
        /// Updates the state of the game. This method checks the GameScreen.IsActive
        /// property, so the game will stop updating when the pause menu is active,
        /// or if you tab away to a different application.
        /// </summary>
        public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base update runs first. The delay timer then grows only while IsActive is true
            // and ScreenState is Active, so the 100 ms gate does not advance during transitions.
            base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                if (this.ScreenState == ScreenState.Active)
                {
                    m_tsDialogDelay += pGameTime.ElapsedGameTime;
                }
            }
        }


        public override void Draw(GameTime pGameTime)
        {
            Vector2 position = new Vector2();

            SpriteBatch spriteBatch = this.ScreenManager.SpriteBatch;

            #region [ General ]

            CLevel pLevel = CModelLocator.GetLevel();

            Color bgColor = new Color(255, 255, 255, (int)this.TransitionAlpha);
            Color pGreenAlpha = new Color(0, 255, 0, (int)this.TransitionAlpha);
            Color color = new Color();

            Texture2D pGuiTexture2D = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui);

            Viewport pViewport = this.ScreenManager.GraphicsDevice.Viewport;
            #endregion

            #region [ Map Draw ]
            Vector2 mapPosition = new Vector2();
            // Uses the same formula as the scroll clamp, minus the scroll offset: with scroll 0
            // and the 2560/1280 example the map starts at −640 and is centered, and at scroll +640
            // it starts at −1280.
            mapPosition.X = -m_pMapTexture.Width * 0.5f + pViewport.Width * 0.5f - m_vecPosition.X;
            // The map is always centered vertically; only X scrolls.
            mapPosition.Y = -m_pMapTexture.Height * 0.5f + pViewport.Height * 0.5f;


            // One StringBuilder is reused for every label and cleared by setting Length to 0
            // before each use.
            StringBuilder sbInstructions = new StringBuilder();
            spriteBatch.Draw(m_pMapTexture, mapPosition, bgColor);

            // HUD row at (20, 20): the LB icon, a 10-pixel gap, the step size, another 10-pixel
            // gap, then the RB icon, each placed after the measured width of the item before it.
            position.X = 20;
            position.Y = 20;

            spriteBatch.Draw(m_pTexture, position, m_recButtonLB, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0f);

            position.X = position.X + (m_recButtonLB.Width + 10);

            sbInstructions.Length = 0;
            sbInstructions.Append(m_iPixelSpeed);
            spriteBatch.DrawString(m_pMoireExtraBold18SpriteFont, sbInstructions, position, Color.White);

            position.X = position.X + m_pMoireExtraBold18SpriteFont.MeasureString(sbInstructions).X + 10;

            spriteBatch.Draw(m_pTexture, position, m_recButtonRB, Color.White, 0, Vector2.Zero, 1, SpriteEffects.None, 0f);

            #region [ Location Draw ]

            foreach (CLocation pCLocation in pLevel.SelectedMap.LocationList)
            {
                // Converts location X from map-centered to screen coordinates: with mapPosition.X
                // = −640 and a 2560 map, a location at X = 0 lands at 640, the viewport center. Y
                // is used as-is.
                position.X = mapPosition.X + m_pMapTexture.Width * 0.5f + pCLocation.Position.X;
                position.Y = pCLocation.Position.Y;

                // Reference comparison against the location passed to the constructor.
                if (pCLocation == m_pCLocation)
                {
                    color = Color.Red;

                    sbInstructions.Length = 0;
                    sbInstructions.Append('(');
                    sbInstructions.Append(pCLocation.Position.X);
                    sbInstructions.Append(',');
                    sbInstructions.Append(pCLocation.Position.Y);
                    sbInstructions.Append(')');

                    // Coordinates are centered under the marker 20 pixels down; the OID with the
                    // name in parentheses follows one line lower.
                    spriteBatch.DrawString(m_pMoireExtraBold18SpriteFont, sbInstructions, position + new Vector2(-m_pMoireExtraBold18SpriteFont.MeasureString(sbInstructions).X * 0.5f, 20), Color.White);

                    sbInstructions.Length = 0;
                    sbInstructions.Append(pCLocation.OID);
                    sbInstructions.Append(' ');
                    sbInstructions.Append('(');
                    sbInstructions.Append(pCLocation.Name);
                    sbInstructions.Append(')');

                    spriteBatch.DrawString(m_pMoireExtraBold18SpriteFont, sbInstructions, position + new Vector2(-m_pMoireExtraBold18SpriteFont.MeasureString(sbInstructions).X * 0.5f, 20 + m_pMoireExtraBold18SpriteFont.LineSpacing), Color.White);
                }
                else
                {
                    color = Color.Green;
                }

                // The marker is drawn at one fifth of its sprite size, with its center on the
                // location.
                spriteBatch.Draw(m_pTexture, position, m_recLocationMarker, color, 0, new Vector2(m_recLocationMarker.Width, m_recLocationMarker.Height) * 0.5f, 0.2f, SpriteEffects.None, 0f);
            }
            #endregion

            #endregion

            // The lines receive the same map position, so they share the location-to-screen
            // mapping used for the markers.
            DrawLines(pGameTime, mapPosition);
        }


        /// <summary>
        /// Draws one dotted blue line per connected pair, converting both ends with the same
        /// map-centered X mapping as Draw.
        /// </summary>
        private void DrawLines(GameTime pGameTime, Vector2 vecScrollPosition)
        {
            CLevel pLevel = CModelLocator.GetLevel();

            Viewport pViewport = this.ScreenManager.GraphicsDevice.Viewport;

            Vector2 screenCenter = new Vector2(pViewport.Width, pViewport.Height) * 0.5f;

            Vector2 position1 = new Vector2();
            Vector2 position2 = new Vector2();

            foreach (CLocation pCLocation in pLevel.SelectedMap.LocationList)
            {
                #region [ ConnectedLocationList ]

                foreach (CLocation pCConnectedLocation in pCLocation.ConnectedLocationList)
                {
                    // This prevents the bridge from being drawn twice
                    if (pCLocation.OID > pCConnectedLocation.OID)
                    {
                        // Only the end with the higher OID draws. A pair listed on both sides is
                        // drawn once, while a link listed only by the lower-OID location, or
                        // between equal OIDs, is not drawn.
                        position1.X = vecScrollPosition.X + m_pMapTexture.Width * 0.5f + pCLocation.Position.X;
                        position1.Y = pCLocation.Position.Y;

                        position2.X = vecScrollPosition.X + m_pMapTexture.Width * 0.5f + pCConnectedLocation.Position.X;
                        position2.Y = pCConnectedLocation.Position.Y;

                        // The texture and the Dotted.Line-Blue rectangle are looked up from the
                        // Gui sprite sheet for every line drawn.
                        CLineUtility.Draw(ScreenManager.Game, position1, position2, CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.Gui), CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.Gui, "Dotted.Line-Blue"), 4);
                    }
                }
                #endregion
            }
        }
        #endregion
    }
}
