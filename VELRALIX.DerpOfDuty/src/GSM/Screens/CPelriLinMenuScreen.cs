/*
 * Shows a full-screen advertisement that cycles through five images every four seconds, with a
 * Back-button EXIT prompt, and leaves the screen on cancel, Back or A. LoadContent fills the image
 * array, Update moves the 1-based selection on a timer, and Draw paints the selected image and
 * then the prompt through the screen manager's shared SpriteBatch. Every colour is multiplied by
 * TransitionAlpha, so the image and prompt fade with the 0.5-second transitions set in the
 * constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Factory;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	class CPelriLinMenuScreen : IGameScreen
	{
		#region Instance Variables
		private SpriteFont m_pCMoireExtraBold24SpriteFont;
		private ContentManager content;
		private PlayerIndex m_pPlayerIndex;

		/// <summary>
		/// Holds the five ad images, indexed by m_iSelectedAd minus one.
		/// </summary>
		private Texture2D[] m_pAdTextureList = new Texture2D[5];
		/// <summary>
		/// 1-based index of the shown ad, which Update keeps in the range 1 to 5.
		/// </summary>
		private Int32 m_iSelectedAd = 1;
		/// <summary>
		/// Time built up since the last ad change.
		/// </summary>
		private TimeSpan m_tsBlinkTimerDelay = TimeSpan.Zero;
		#endregion

		#region Initialize
		/*==========================================================
		* CPelriLinMenuScreen
		* 
		* @comment CPelriLinMenuScreen constructor sets up the 
		*	transition in/out.
		*==========================================================*/
		public CPelriLinMenuScreen()
		{
			TransitionOnTime = TimeSpan.FromSeconds(0.5);
			TransitionOffTime = TimeSpan.FromSeconds(0.5);

			// Cached when the screen is built, but HandleInput reads the player index again on
			// each call rather than using this field.
			m_pPlayerIndex = CServiceLocator.GetPlayerIndex();
		}

		public override void LoadContent()
		{
			// The screen-local content manager is created on first load only, while the ad
			// textures below go through the game's shared Content.
			if(content == null)
			{
				content = new ContentManager(ScreenManager.Game.Services, "Content");
			}

			CInputState.SetGamePadDeadZone(GamePadDeadZone.Circular);
			m_pCMoireExtraBold24SpriteFont = CFontFactory.GetInstance().GetGuiFont(ScreenManager.Game, GuiFonts.MoireExtraBold24SpriteFont);

			m_pAdTextureList[0] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Ad-CPPPurchase");
			m_pAdTextureList[1] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Ad-TPK1Purchase");
			m_pAdTextureList[2] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Ad-TPK2Purchase");
			m_pAdTextureList[3] = ScreenManager.Game.Content.Load<Texture2D>("Textures/TPK.3DD.Advertisement");
			m_pAdTextureList[4] = ScreenManager.Game.Content.Load<Texture2D>("Textures/Ad-Starchon");

			ScreenManager.Game.ResetElapsedTime();
		}

		public override void UnloadContent()
		{
		}
		#endregion

		#region State Management
		/*==========================================================
		* HandleInput
		* 
		* @comment Responds to user input, leaving the screen on cancel.
		*==========================================================*/
		public override void HandleInput(CInputState pCInputState)
		{
			PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

			// We cancel the menu in response to either the Back button, the A button, or the Escape key.
			if(pCInputState.IsMenuCancel(pPlayerIndex))
			{
				ExitScreen();
			}
			else if(pCInputState.CurrentGamePadStates[(Int32)pPlayerIndex].Buttons.Back == ButtonState.Pressed && pCInputState.LastGamePadStates[(Int32)pPlayerIndex].Buttons.Back == ButtonState.Released)
			{
				ExitScreen();
			}
			else if(pCInputState.CurrentGamePadStates[(Int32)pPlayerIndex].Buttons.A == ButtonState.Pressed && pCInputState.LastGamePadStates[(Int32)pPlayerIndex].Buttons.A == ButtonState.Released)
			{
				ExitScreen();
			}

			// Is the player pressing the down key?
			else if(pCInputState.IsMenuDown(pPlayerIndex))
			{
			}

			// Is the player pressing the up key?
			else if(pCInputState.IsMenuUp(pPlayerIndex))
			{
			}

			// Is the player selecting an entry?
			else if(pCInputState.IsMenuSelect(pPlayerIndex))
			{
			}
		}

		/*==========================================================
		* OnCancel
		* 
		* @comment Override this in game specific implementation for unloading.
		*==========================================================*/
		protected virtual void OnCancel()
		{
			ExitScreen();
		}

		/*==========================================================
		* OnCancel
		* 
		* @comment Allows players to cancel out of the screen.
		*==========================================================*/
		protected void OnCancel(object sender, EventArgs e)
		{
			// Adapts an event-handler signature to the virtual OnCancel, so a subclass override
			// also runs for event-driven cancels.
			OnCancel();
		}
		#endregion

		#region Update and Draw
		public override void Update(GameTime pGameTime, Boolean otherScreenHasFocus, Boolean coveredByOtherScreen)
		{
			base.Update(pGameTime, otherScreenHasFocus, coveredByOtherScreen);

			// Time builds up only while IsActive is true and the state is Active, so no time is
			// counted during transitions.
			if(IsActive && this.ScreenState == ScreenState.Active)
			{
				m_tsBlinkTimerDelay += pGameTime.ElapsedGameTime;
				// Once more than 4000 ms have built up, the next ad is chosen and the timer
				// restarts at zero, dropping any time past the limit. For example, selection 5
				// becomes 6, exceeds the array length of 5 and wraps to 1.
				if(m_tsBlinkTimerDelay > TimeSpan.FromMilliseconds(4000))
				{
					m_iSelectedAd++;
					if(m_iSelectedAd > m_pAdTextureList.Length)
					{
						m_iSelectedAd = 1;
					}
					m_tsBlinkTimerDelay = TimeSpan.Zero;
				}
			}
		}

		/*==========================================================
		* Draw
		* 
		* @comment Draws the screen.
		*==========================================================*/
		public override void Draw(GameTime pGameTime)
		{
			// Create a local reference to the SpriteBatch.
			SpriteBatch pCSpriteBatch = ScreenManager.SpriteBatch;
			Color pColor = new Color(255, 255, 255) * TransitionAlpha;
			Texture2D pText = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.SpriteSheetMainExtraContentRuntime);

			Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
			Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
			Vector2 textPosition = viewportSize / 2;
			// Drawn at the top-left corner at native size, and the -1 turns the 1-based selection
			// into an array index.
			pCSpriteBatch.Draw(m_pAdTextureList[m_iSelectedAd - 1], Vector2.Zero, pColor);
			DrawMenu(pGameTime);
		}

		private void DrawMenu(GameTime pGameTime)
		{
			// Create a local reference to the SpriteBatch.
			SpriteBatch pCSpriteBatch = ScreenManager.SpriteBatch;
			Rectangle pControllerButtonBackRectangle = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle(SpriteSheetEnum.SpriteSheetMainExtraContentRuntime, "xbox - Controller - Button Back");
			Vector2 vTextPosition = new Vector2();
			Vector2 pOrigin = new Vector2(1, 1);

			Color pColor = new Color(255, 255, 255) * TransitionAlpha;
			Color pColorBlue = new Color(255, 255, 255) * TransitionAlpha;
			Color pColorBlack = new Color(0, 0, 0) * TransitionAlpha;
			Color pColorWhite = new Color(255, 255, 255) * TransitionAlpha;

			Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
			Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
			Vector2 textPosition = viewportSize / 2;
			Texture2D pText = CViewLocator.GetSpriteSheetFactory().GetTexture(SpriteSheetEnum.SpriteSheetMainExtraContentRuntime);

			vTextPosition.X = 126;
			// Subtracting the icon height puts its bottom edge on y = 648, so a 40-pixel icon is
			// drawn from y = 608.
			vTextPosition.Y = 648 - pControllerButtonBackRectangle.Height;
			Vector2 pControllerButtonBackOrigin = new Vector2(0, (Single)pControllerButtonBackRectangle.Height);
			pCSpriteBatch.Draw(pText, vTextPosition, pControllerButtonBackRectangle, pColor);
			// The label starts 5 pixels right of the icon, and its Y puts the bottom of the text
			// at 650.
			vTextPosition.X = vTextPosition.X + (pControllerButtonBackRectangle.Width + 5);
			vTextPosition.Y = 648 - m_pCMoireExtraBold24SpriteFont.MeasureString("EXIT").Y + 2;
			// Drawn first in black with origin (-1, -1), which shifts it one pixel right and down,
			// then in white at the exact position, giving a drop shadow.
			pCSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", vTextPosition, pColorBlack, .0f, -pOrigin, 1.0f, SpriteEffects.None, 0);
			pCSpriteBatch.DrawString(m_pCMoireExtraBold24SpriteFont, "EXIT", vTextPosition, pColorWhite, .0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
		}
		#endregion

	}
}
