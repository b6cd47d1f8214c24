/*
 * Runs a combination-safe mini-game with three dials on a stage of actors, using a hand cursor
 * steered by the left thumbstick. HandleInput turns button presses into states, and Update
 * advances a state machine once per update. Its states fade the lights in, wait for a click on a
 * dial arrow, turn the chosen dial 36 degrees one degree at a time, and check the code. On success
 * or cancel the lights fade out, some level actors are hidden, and the screen exits. The result
 * goes into the CMiniGame's IsSuccess, and Draw renders the stage, the cursor and a black overlay
 * whose opacity follows the light fade.
 */
#region Using Statements

using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Views.Renderers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System;
using System.Text;
using System.Collections.Generic;

#endregion

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
    internal class CToiletSafeScreen : IGameScreen
    {
        #region Fields

        private SpriteFont m_pMoire24SpriteFont;

		private SpriteFont m_pMoireExtraBold36SpriteFont;

		private TimeSpan m_tsValidatingTimerDelay;

		private TimeSpan m_tsBlinkTimerDelay;

		private Texture2D m_pGameplayTexture;

		private CStage m_pCStage;

		private CMiniGame m_pCMiniGame;

		private Rectangle m_recButtonB;

		private Rectangle m_recDotSource;

		private Rectangle m_recHandSource;

		private Rectangle m_recLightsOverlay;

		private StringBuilder m_sbText;

		/// <summary>
		/// Current step of the state machine driven by Update; it is not set in the constructor, so
		/// the screen starts at the enum's default value.
		/// </summary>
		private ToiletSafeStateEnum m_pToiletSafeStateEnum;

		/// <summary>
		/// Hand cursor tint: black while it is over a clickable actor, white otherwise.
		/// </summary>
		private Color m_pMouseColor;

		/// <summary>
		/// Top-left of the hand cursor in a fixed 1280 by 720 space; it starts at the centre and
		/// HandleInput keeps it on screen.
		/// </summary>
		private Vector2 m_vecMousePosition;

		/// <summary>
		/// Opacity of the black full-screen overlay: 1 is fully dark, 0 is fully lit.
		/// </summary>
		private float m_fLightsAlphaOffset;

		/// <summary>
		/// Degrees still to turn for the current click, one per update; the sign gives the
		/// direction.
		/// </summary>
		private int m_iTargetIncrementAngle;

		/// <summary>
		/// Actor id of the dial being turned: 168, 169 or 170, chosen by which arrow was clicked.
		/// </summary>
		private int m_iSelectedDial;

		/// <summary>
		/// Fade length in milliseconds, used with a fixed step of 1000/60 ms per update.
		/// </summary>
		private const float c_fLightTransitionTime = 500;

		private List<int> m_iButtonPressList;

        private const int c_iMaximumLedButtons = 5;

		#endregion

		#region Public Operators

		public CToiletSafeScreen(CStage pCStage, CMiniGame pCMiniGame)
		{
			CLevel pCLevel = CModelLocator.GetLevel();
			CPlayer pCPlayer = pCLevel.GetPlayer();
			
			m_pCStage = pCStage;
			m_pCMiniGame = pCMiniGame;

			// Starting at 1 means the screen opens behind a fully black overlay, which
			// TurnLightsOn fades away.
			m_fLightsAlphaOffset = 1f;

			m_tsValidatingTimerDelay = TimeSpan.Zero;
			m_tsBlinkTimerDelay = TimeSpan.Zero;
			
			m_recButtonB = new Rectangle();
			m_recDotSource = new Rectangle();
			m_recHandSource = new Rectangle();
			m_recLightsOverlay = new Rectangle();
			
			m_sbText = new StringBuilder(200);
			m_iButtonPressList = new List<int>();

			m_pMouseColor = Color.White;
			m_vecMousePosition = new Vector2(1280f / 2f, 720f / 2f);

			// All three dials are reset to angle 0 each time the screen opens; FindActor's result
			// is used without a null check.
			CActor StageSafeFirstDial = pCLevel.FindActor(168);
			CActor StageSafeSecondDial = pCLevel.FindActor(169);
			CActor StageSafeThirdDial = pCLevel.FindActor(170);
			
			StageSafeFirstDial.Angle = 0;
			StageSafeSecondDial.Angle = 0;
			StageSafeThirdDial.Angle = 0;

            // Zero transition times leave all fading to the screen's own overlay.
            TransitionOnTime = TimeSpan.FromSeconds(0.0);
            TransitionOffTime = TimeSpan.FromSeconds(0.0);
		}

		#endregion

		#region IGameScreen Members

		public override void LoadContent()
		{
			// Switches gamepad input to a circular dead zone before the cursor starts reading the
			// left stick.
			CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);
			m_pMoire24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.Moire24SpriteFont);
			m_pMoireExtraBold36SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold36SpriteFont);
			ContentManager pContentManager = ScreenManager.Game.Content;
			m_pGameplayTexture = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.GAMEPLAY);
			m_recButtonB = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "xbox - Controller - Button B");
			m_recDotSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "Dot");
			m_recHandSource = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "Hud - Mouse");
			m_recLightsOverlay = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.GAMEPLAY, "Square");
			
			// Resets the game's elapsed time so the time spent loading is not counted as one long
			// frame.
			ScreenManager.Game.ResetElapsedTime();
		}
		
		public override void UnloadContent()
		{
			// Stops gamepad vibration for the player when the screen goes away.
			CInputState.SetVibration(CServiceLocator.GetPlayerIndex(), 0f, 0f);
		}

		/// <summary>
		/// Responds to user input, turning the selected dial, moving the
		/// pointer or cancelling the mini-game.
		/// </summary>
		public override void HandleInput(CInputState pCInputState)
		{
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
			PlayerIndex playerIndex = CServiceLocator.GetPlayerIndex();

			// The branches are exclusive, so in a frame with a pause, select or cancel press the
			// cursor does not move.
			if (pCInputState.PauseGame(playerIndex))
			{
				CAudioRenderer.PauseVoiceOver();
				ScreenManager.AddScreen(new CPauseMenu());
			}
			else if (pCInputState.IsMenuSelect(playerIndex))
			{
				// Clicks count only while waiting, so a dial cannot be clicked again while it is
				// turning or while the code is being checked.
				if (m_pToiletSafeStateEnum == ToiletSafeStateEnum.WaitingForInput)
				{
					// The actor that OnClick returns for the cursor position is matched by Name; a
					// null result or any other name does nothing.
					CActor pCSelectedActor = m_pCStage.OnClick(m_vecMousePosition);
					if (pCSelectedActor != null)
					{
						switch (pCSelectedActor.Name)
						{
							case "Red Dial Arrow - Left":
								{
									CAudioRenderer.PlaySound("Safe.Dial.Turning");
									m_iSelectedDial = 168;
									// Left arrows turn counter-clockwise and right arrows
									// clockwise; the Initialize state sets the 36-degree target on
									// the next Update.
									m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize;
									break;
								}
							case "Red Dial Arrow - Right":
								{
									CAudioRenderer.PlaySound("Safe.Dial.Turning");
									m_iSelectedDial = 168;
									m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDialClockwiseInitialize;
									break;
								}
							case "Green Dial Arrow - Left":
								{
									CAudioRenderer.PlaySound("Safe.Dial.Turning");
									m_iSelectedDial = 169;
									m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize;
									break;
								}
							case "Green Dial Arrow - Right":
								{
									CAudioRenderer.PlaySound("Safe.Dial.Turning");
									m_iSelectedDial = 169;
									m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDialClockwiseInitialize;
									break;
								}
							case "Blue Dial Arrow - Left":
								{
									CAudioRenderer.PlaySound("Safe.Dial.Turning");
									m_iSelectedDial = 170;
									m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize;
									break;
								}
							case "Blue Dial Arrow - Right":
								{
									CAudioRenderer.PlaySound("Safe.Dial.Turning");
									m_iSelectedDial = 170;
									m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDialClockwiseInitialize;
									break;
								}
						}
					}
				}
			}

			else if (pCInputState.IsMenuCancel(playerIndex) && m_pToiletSafeStateEnum != ToiletSafeStateEnum.TurnLightsOff && m_pToiletSafeStateEnum != ToiletSafeStateEnum.Exiting)
			{
				// Cancelling ends the game as a failure but still fades the lights down before
				// exiting. Once the lights fade, the result stands.
				m_pCMiniGame.IsSuccess = false;
				m_pToiletSafeStateEnum = ToiletSafeStateEnum.TurnLightsOff;
			}
			else
			{
				// Stick deflection under 0.2 on an axis is ignored; above that, the cursor moves
				// in proportion to the deflection, up to 8 pixels per update.
				if (Math.Abs(pCInputState.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.X) > 0.2f)
				{
					m_vecMousePosition.X += pCInputState.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.X * 8f;

					// X is kept between 0 and 1280 minus the hand width, so the whole hand stays
					// on screen.
					if (m_vecMousePosition.X > 1280 - m_recHandSource.Width)
					{
						m_vecMousePosition.X = 1280 - m_recHandSource.Width;
					}
					else if (m_vecMousePosition.X < 0)
					{
						m_vecMousePosition.X = 0;
					}
				}

				if (Math.Abs(pCInputState.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.Y) > 0.2f)
				{
					// Stick Y is positive upward while screen Y grows downward, hence the
					// subtraction.
					m_vecMousePosition.Y -= pCInputState.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left.Y * 8f;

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

		public override void Update(GameTime pGameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
            CLevel pCLevel = CModelLocator.GetLevel();
            CPlayer pCPlayer = pCLevel.GetPlayer();
			
			base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);
			
			// The machine advances only while this screen is active and has finished transitioning
			// on.
			if (IsActive && ScreenState == ScreenState.Active)
			{
				switch (m_pToiletSafeStateEnum)
				{
					case ToiletSafeStateEnum.TurnLightsOn:
						{
							// Each update removes (1000/60)/500, about 0.033, so fading from 1 to
							// 0 takes 30 updates, half a second at 60 updates a second, whatever
							// pGameTime says.
							m_fLightsAlphaOffset -= (1000f / 60f) / c_fLightTransitionTime;
							
							if (m_fLightsAlphaOffset <= 0)
							{
								m_fLightsAlphaOffset = 0;
								m_pToiletSafeStateEnum = ToiletSafeStateEnum.WaitingForInput;
							}
							
							break;
						}
						
					case ToiletSafeStateEnum.WaitingForInput:
						{
							// Hover is tested every update with the same OnClick lookup used for
							// clicks, but only to set the cursor colour.
							CActor pCSelectedActor = m_pCStage.OnClick(m_vecMousePosition);
							
							if (pCSelectedActor != null)
							{
								m_pMouseColor = Color.Black;

							}
							else
							{
								m_pMouseColor = Color.White;
							}
							
							break;
						}
						
					case ToiletSafeStateEnum.RotateDialClockwiseInitialize:
						{
							// 36 one-degree steps make a tenth of a full turn, matching the
							// 36-degree divisions read in ValidatingCode.
							m_iTargetIncrementAngle = 36;
							m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDial;
							
							break;
						}
						
					case ToiletSafeStateEnum.RotateDialCounterClockwiseInitialize:
						{
							m_iTargetIncrementAngle = -36;
							m_pToiletSafeStateEnum = ToiletSafeStateEnum.RotateDial;
							
							break;
						}
						
					case ToiletSafeStateEnum.RotateDial:
						{
							// One branch runs per update; once the target reaches 0, the next
							// update moves on to checking the code.
							if (m_iTargetIncrementAngle > 0)
							{
								m_iTargetIncrementAngle--;
								pCLevel.FindActor(m_iSelectedDial).Angle += 1f;
								
								// The angle stays in 0..360. Turning clockwise can reach exactly
								// 360, which the check in ValidatingCode reads as 0.
								if (pCLevel.FindActor(m_iSelectedDial).Angle > 360)
								{
									pCLevel.FindActor(m_iSelectedDial).Angle -= 360;
								}
							}
							else if (m_iTargetIncrementAngle < 0)
							{
								m_iTargetIncrementAngle++;
								pCLevel.FindActor(m_iSelectedDial).Angle -= 1f;
								
								// Counter-clockwise turns wrap below 0 back upward, so turning
								// left from 0 gives 359 after one step and 324 after the full
								// click.
								if (pCLevel.FindActor(m_iSelectedDial).Angle < 0)
								{
									pCLevel.FindActor(m_iSelectedDial).Angle += 360;
								}
							}
							else
							{
								m_pToiletSafeStateEnum = ToiletSafeStateEnum.ValidatingCode;
							}
							
							break;
						}
						
					case ToiletSafeStateEnum.ValidatingCode:
						{
							// Each dial is read as round((360 - angle) / 36), and the code needs
							// 7, 1 and 4. Angle 108 gives (360 - 108) / 36 = 7 for dial 168, 324
							// gives 1 for dial 169, and 216 gives 4 for dial 170. Starting from 0,
							// that is three right clicks, one left click and four left clicks. A
							// wrong combination goes back to waiting.
							if (Math.Round((360- pCLevel.FindActor(168).Angle) / 36f) == 7 && Math.Round((360 - pCLevel.FindActor(169).Angle) / 36f) == 1 && Math.Round((360 - pCLevel.FindActor(170).Angle) / 36f) == 4)
							{
								// Success is recorded before the fade-out starts, and HandleInput
								// ignores cancel once TurnLightsOff is reached, so this result
								// cannot be overwritten.
								m_pCMiniGame.IsSuccess = true;

								CAudioRenderer.PlaySound("Toilet.Flushing", false, 1.0F);
								m_pToiletSafeStateEnum = ToiletSafeStateEnum.TurnLightsOff;
							}
							else
							{
								m_pToiletSafeStateEnum = ToiletSafeStateEnum.WaitingForInput;							
							}
							break;
						}
						
					case ToiletSafeStateEnum.TurnLightsOff:
						{
							// Same fixed step as the fade-in, so returning to full black also
							// takes 30 updates.
							m_fLightsAlphaOffset += (1000f / 60f) / c_fLightTransitionTime;
							
							if (m_fLightsAlphaOffset >= 1)
							{
								m_fLightsAlphaOffset = 1;
								m_pToiletSafeStateEnum = ToiletSafeStateEnum.Exiting;
							}
							
							break;
						}
						
					case ToiletSafeStateEnum.Exiting:
						{
							// Actors 151 to 155 are hidden and disabled before leaving; 156 is the
							// exclusive upper bound.
							for (int iActorIndex = 151; iActorIndex < 156; iActorIndex++)
							{
								CModelLocator.GetLevel().FindActor(iActorIndex).Visible = false;
								CModelLocator.GetLevel().FindActor(iActorIndex).Enabled = false;
							}
							
							// Clears the level's mini-game flag just before the screen exits.
							pCLevel.IsMiniGameOpen = false;
							ExitScreen();
							break;
						}
				}
			}
		}

		public override void Draw(GameTime pGameTime)
		{
			SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;

			Color pColorTransitionAlpha = new Color(255, 255, 255) * TransitionAlpha;
			Color pColorBlack = new Color(000, 000, 000) * TransitionAlpha;
			Color pColorWhite = new Color(255, 255, 255) * TransitionAlpha;
			Color pColorShadow = new Color(255, 255, 255) * 0.75f;
			Color pColorOverlay = new Color(0, 000, 000) * m_fLightsAlphaOffset;
			
			CLevel pCLevel = CModelLocator.GetLevel();
			CPlayer pCPlayer = pCLevel.GetPlayer();
            

			Vector2 vecPosition;
			Vector2 vecOrigin;

			vecPosition = new Vector2();
			vecOrigin = new Vector2();

            // The stage is drawn first, then the exit prompt and the cursor, with the overlay last
            // so the light fade darkens everything.
            CViewLocator.GetTrailerRenderer().Draw(pSpriteBatch, pColorTransitionAlpha, m_pCStage, pGameTime);
			
			vecPosition.X = 128;
			// The prompt sits 128 pixels from the left, with the button's top placed its own
			// height plus 72 pixels above the 720-pixel bottom.
			vecPosition.Y = 720 - (m_recButtonB.Height + 72);
			pSpriteBatch.Draw(m_pGameplayTexture, vecPosition, m_recButtonB, Color.White);

			vecPosition.X += m_recButtonB.Width + 5;
			// Moves the text down by half the difference between button height and font line
			// spacing, centring it on the button; with a 40-pixel button and 30-pixel lines it
			// drops 5 pixels.
			vecPosition.Y += (m_recButtonB.Height - m_pMoire24SpriteFont.LineSpacing) * 0.5f;
			// An origin of (-1, -1) draws the black copy one pixel right and down as a shadow
			// behind the white text.
			vecOrigin.X = -1;
			vecOrigin.Y = -1;

			pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecPosition, Color.Black, 0, vecOrigin, 1f, SpriteEffects.None, 0);
			pSpriteBatch.DrawString(m_pMoire24SpriteFont, "EXIT", vecPosition, Color.White);

			// The cursor tint is also scaled by TransitionAlpha.
			pSpriteBatch.Draw(m_pGameplayTexture, m_vecMousePosition, m_recHandSource, m_pMouseColor * TransitionAlpha, 0, new Vector2(), 1f, SpriteEffects.None, 0);
			
			// The Square region is stretched to 1280 by 720 and tinted black times
			// m_fLightsAlphaOffset, so it covers the screen fully at 1 and vanishes at 0.
			pSpriteBatch.Draw(m_pGameplayTexture, new Rectangle(0, 0, 1280, 720), m_recLightsOverlay, pColorOverlay, 0, new Vector2(), SpriteEffects.None, 0);
		}

		#endregion
	}
}
