/*
 * Shows a black full-screen credits roll that scrolls upward over the sprite sheet and loops until
 * the player leaves. LoadContent records the viewport and sprite-sheet texture and zeroes the
 * scroll offset. Update moves that offset while the screen is fully active and keeps the menu
 * music going. Draw lays every block out from a cursor that starts at the viewport bottom minus
 * the offset. When the last line has scrolled off the top, Draw raises a flag that the next Update
 * uses to restart the roll. Select, cancel and Start all close the screen through OnCancel.
 */
using System;
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Enumerations;
using VELRALIX.DerpOfDuty.GSM.Gadgets;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Services;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Views.Factory;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;
using VELRALIX.DerpOfDuty.GSM.Managers;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	/// <summary>  
	/// This class renders the screen used to display the Credits on the screen.
	/// </summary>
	internal class CCreditsScreen : IGameScreen
	{
		/// <summary>
		/// CCreditsScreen constructor.  Creates an instance of this class.
		/// </summary>
		public CCreditsScreen()
		{
			// Zero on and off durations, unlike the half second the menu screens in IMenuScreen
			// use.
			TransitionOnTime		= TimeSpan.FromSeconds( 0.0 );
			TransitionOffTime		= TimeSpan.FromSeconds( 0.0 );
		}
		
		/// <summary> 
		/// Loads the content data for this object.
		/// </summary>
		public override void LoadContent()	
		{		
			// Instantiate a content manager, if one already does not exist.
			if( null == m_pContentManager ) m_pContentManager = new ContentManager( ScreenManager.Game.Services, "Content" );
			
			// The viewport is copied once at load, and Draw sizes the background and centres the
			// text with this copy, not with the device's current viewport.
			m_pViewport = ScreenManager.GraphicsDevice.Viewport;
			// Resetting here means a credits screen that is added again starts from the bottom of
			// the viewport instead of where it left off.
			m_fScrollPosition = 0.0f;
			
			// The texture comes from the sprite-sheet factory, not through m_pContentManager.
			m_pSpriteSheetTexture        = CViewLocator.GetSpriteSheetFactory().GetTexture( SpriteSheetEnum.SpriteSheet01 );
			
  		 	// The base class is called after this screen's own fields are set up.
  		 	base.LoadContent();
		}

		/// <summary>
		/// Unloads the content data for this object.
		/// </summary>
		public override void UnloadContent()
		{
			// Unloading and then nulling the manager lets the null check in LoadContent build a
			// new one if the screen is loaded again.
			m_pContentManager.Unload();
			m_pContentManager = null;
			
			base.UnloadContent();
		}

		/// <summary>
		/// Handles user input.
		/// </summary>
		public override void HandleInput( CInputState pCInputState )
		{
			// Only the controller returned by the service locator is checked, so input from other
			// pads is ignored here.
			PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

			// Selecting leaves the credits screen as well.
			if( pCInputState.IsMenuSelect( pPlayerIndex ) )
			{
				// Select and cancel end up in the same place, so any of select, cancel or Start
				// closes the credits.
				OnCancel();
			}
			else if( pCInputState.IsMenuCancel( pPlayerIndex ) || pCInputState.IsNewButtonPress( Buttons.Start, pPlayerIndex ) )
			{
			  	OnCancel();
			}
		}
        /// <summary>
        /// Virtual so a derived screen can do something other than exit when the credits are
        /// dismissed.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }
		/// <summary>
		/// This overload has an event-handler signature, so OnCancel can be attached to an event
		/// and still route to the virtual version.
		/// </summary>
		protected void OnCancel( object sender, EventArgs e )
		{
			OnCancel();
		}
		/// <summary>
		/// Updates the screen to account for elapsed game time and a possible
		/// transition effect.
		/// </summary>
		public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen )
		{ 
		  	// The base update runs first, so the IsActive and ScreenState checks below see the
		  	// state after this frame's base update.
		  	base.Update( gameTime, otherScreenHasFocus, coveredByOtherScreen );
			
			// Scrolling and music run only when the screen is active and fully transitioned on, so
			// the roll pauses while another screen covers it or while it is transitioning.
			if( IsActive && ScreenState == ScreenState.Active )
			{
				// The check runs every active frame, so the track starts again after it stops, as
				// long as music is enabled.
				if( !CAudioRenderer.IsMusicPlaying( "Episode.3.Menu.Music" ) && CAudioRenderer.IsMusicEnabled() ) 
				{
					CAudioRenderer.PlayXactMusic( "Episode.3.Menu.Music", 100.0F );
				}
			
				// The step is a fixed 2 pixels per update and does not use elapsed time; at 60
				// updates per second the text rises 120 pixels per second.
				m_fScrollPosition += 2.0f;
			
				// Draw sets the flag once the roll has left the screen, so the increment just made
				// is discarded and the cursor starts again at the viewport bottom.
				if (m_bResetScroll)
				{
					m_fScrollPosition = 0.0f;				
					m_bResetScroll = false;
				}
			}
				
		}
		/// <summary>
		/// Renders the scrolling credits.
		/// </summary>
		/// <param name="pGameTime"></param>
		public override void Draw( GameTime pGameTime )
		{
			// The sprite batch belongs to the screen manager and is shared by every screen that
			// draws with it.
			SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
			
			SpriteFont pSpriteFont;
			
			// Multiplying by TransitionAlpha scales all four channels, so every colour below fades
			// together with the screen's transition.
			Color pOrangeColor = new Color( 255, 163, 6 ) * TransitionAlpha;			
			Color pWhiteColor = new Color( 255, 255, 255 ) * TransitionAlpha;			
            Color pBlackColor = new Color( 0, 0, 0 ) * TransitionAlpha;


			// One builder is reused for every block by setting its Length to 0; the initial
			// capacity of 50 is only a starting size and grows for longer lines.
			StringBuilder pStringBuilder = new StringBuilder( 50 ); 
			
			// The source rectangles are looked up by name on every Draw call.
			Rectangle pLogo = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle( SpriteSheetEnum.SpriteSheet01, "VELRALIX Logo" );
			Rectangle pAlien = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle( SpriteSheetEnum.SpriteSheet01, "Hud - Alien" );			
			Rectangle pBlackQuad = CViewLocator.GetSpriteSheetFactory().GetTextureRectangle( SpriteSheetEnum.SpriteSheet01, "Quad-Black" );			
			
			// Retrieve the SpriteFont Gui font
			pSpriteFont	= CFontFactory.GetInstance().GetGuiFont( ScreenManager.Game, GuiFonts.Moire26SpriteFont );
			
			// Set up the initial position for the scrolling credits.
			Vector2 pScrollingCursorPosition = new Vector2( ( m_pViewport.Width * 0.5f ), m_pViewport.Height - m_fScrollPosition );
			
			// An origin at half the logo's width and zero height centres the logo horizontally on
			// the cursor, with its top edge at the cursor. For example, a 256-pixel-wide logo gets
			// origin X 128.
			Vector2 pOrigin = new Vector2( pLogo.Width * 0.5f, 0 );
			
			// Make the background black.
			pSpriteBatch.Draw( m_pSpriteSheetTexture, new Rectangle( 0, 0, m_pViewport.Width, m_pViewport.Height ), pBlackQuad, pBlackColor );	

			// Draw the logo
			pSpriteBatch.Draw( m_pSpriteSheetTexture, pScrollingCursorPosition, pLogo, pWhiteColor, 0.0f, pOrigin, 1.0f, SpriteEffects.None, 0.0f );
			
			// Website address.
			pScrollingCursorPosition.Y += ( pLogo.Height + ( pSpriteFont.LineSpacing * 1.0f ) );
			
			#region Logo
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "WWW.STUDIO.EXAMPLE" );

			// An origin of half the measured width centres the line on the cursor's X, which is
			// the middle of the viewport.
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString(pStringBuilder).X / 2.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 6.0f );
			#region Title
			pStringBuilder.Length = 0;
			// The origin is measured at scale 1, and scaling is applied around the origin, so the
			// 1.25 scale title stays centred.
			pSpriteBatch.DrawString( pSpriteFont, "CREDITS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( pSpriteFont.MeasureString("CREDITS").X / 2.0f, 0 ), 1.25f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Design and Development
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "DESIGN & DEVELOPMENT:" );
			
			// An origin of the text width plus 5 right-aligns the label so that it ends 5 pixels
			// left of centre. For example, a 200-pixel label covers centre −205 to centre −5.
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5 , 0 ), 1.0f, SpriteEffects.None, 0.0f );
			// A negative origin of 5 starts the name 5 pixels right of centre, so labels and names
			// form two columns separated by a 10-pixel gap.
			pSpriteBatch.DrawString( pSpriteFont, "ALEX RIVERS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			
			// The icon uses a top-left origin and sits 255 pixels right of centre, on the same row
			// as the name.
			pSpriteBatch.Draw( m_pSpriteSheetTexture, pScrollingCursorPosition + new Vector2( 255.0f, 0 ), pAlien, pWhiteColor, 0.0f, Vector2.Zero, 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Story
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "STORY:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5 , 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "JAMIE L. STONE",  pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			
			// The extra entry moves down one line and reuses the name column's origin, so it lines
			// up under the first name with no label of its own.
			pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 1.0f );
			pSpriteBatch.DrawString( pSpriteFont, "ALEX RIVERS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Art
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "ART:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5 , 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "CHRIS P. WINTERS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Additional Art

            pStringBuilder.Length = 0;
            pStringBuilder.Append( "ADDITION ART:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5 , 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "DANA BROOKS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );			
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Music
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "MUSIC:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X  + 5, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "ROBIN HALE", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Sound Effects
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "SOUND EFFECTS:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "ROBIN HALE", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			
			pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 1.0f );
			// The rows below follow the same pattern: the cursor drops one line spacing and the
			// name-column origin is reused.
			pSpriteBatch.DrawString( pSpriteFont, "SOUNDSNAP.COM", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );

			pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 1.0f );			
			pSpriteBatch.DrawString( pSpriteFont, "FREESOUND.ORG", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Project Management
			pStringBuilder.Length = 0;
            pStringBuilder.Append( "PROJECT MANAGEMENT:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "ALEX RIVERS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Special Thanks
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "SPECIAL THANKS:" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString( pStringBuilder).X + 5, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			pSpriteBatch.DrawString( pSpriteFont, "REDNECKS", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );

			pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 1.0f );
			pSpriteBatch.DrawString( pSpriteFont, "ALIEN PROBING", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );

			pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 1.0f );
			pSpriteBatch.DrawString( pSpriteFont, "PIZZA", pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( -5.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Thank You!
            pStringBuilder.Length = 0;
            pStringBuilder.Append( "AND LAST BUT NOT LEAST, THANK YOU FOR PURCHASING!" );

			// The closing line is centred like the header lines, not split into the two columns.
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString(pStringBuilder).X / 2.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 6.0f );
			#region Twitter
			pStringBuilder.Length = 0;
            pStringBuilder.Append( "FOLLOW US @EXAMPLESTUDIO" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pWhiteColor, 0.0f, new Vector2( pSpriteFont.MeasureString(pStringBuilder).X / 2.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 3.0f );
			#region Facebook
			pStringBuilder.Length = 0;
            pStringBuilder.Append( "LIKE US ON FACEBOOK AT FACEBOOK.COM/EXAMPLESTUDIO" );
			
			pSpriteBatch.DrawString( pSpriteFont, pStringBuilder, pScrollingCursorPosition, pOrangeColor, 0.0f, new Vector2( pSpriteFont.MeasureString(pStringBuilder).X / 2.0f, 0 ), 1.0f, SpriteEffects.None, 0.0f );
			#endregion
			/****************************************************************************************/
            pScrollingCursorPosition.Y += ( pSpriteFont.LineSpacing * 1.0f );
			#region Scroll down update.
			// The cursor now sits one line below the last block, so this is true only once the
			// whole roll has passed the top. In screen terms, it resets when the scroll offset
			// exceeds the viewport height plus the roll height plus one line spacing. For example,
			// with a 720-pixel viewport, a 1500-pixel roll and a 30-pixel line spacing, that is
			// past 2250, about 1126 updates at 2 pixels each.
			if (pScrollingCursorPosition.Y + pSpriteFont.LineSpacing < 0)
				m_bResetScroll = true;
			#endregion
		}
	
		/// <summary>
		/// The scroll position.
		/// </summary>
		private float 												m_fScrollPosition;
		/// <summary>
		/// The flag is written by Draw and read by Update, because only Draw walks the layout and
		/// knows where the last line ends.
		/// </summary>
		private bool												m_bResetScroll;
		
		/// <summary>
		/// The generic content manager that was instantiated.
		/// </summary>
		private ContentManager 							m_pContentManager;
		
		/// <summary>
		/// The Texture2D containing the loaded SpriteSheet.
		/// </summary>
		private Texture2D										m_pSpriteSheetTexture;
		
		/// <summary>
		/// The Viewport region of the screen that the text will be rendered in.
		/// </summary>
		private Viewport 										m_pViewport;
	}
}
