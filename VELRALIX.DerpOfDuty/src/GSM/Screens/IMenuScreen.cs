using System;
using VELRALIX.DerpOfDuty.GSM.Gadgets;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.Views.Audio;
using VELRALIX.DerpOfDuty.Services;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.GSM.Managers;

namespace VELRALIX.DerpOfDuty.GSM.Screens
{
	/// <summary>  
	/// This class renders in-game menus on the screen.
	/// </summary>
	internal abstract class IMenuScreen : IGameScreen
	{
		/// <summary>
		/// IMenuScreen class constructor.
		/// </summary>
		/// <param name="sMenuTitle"></param>
		public IMenuScreen( string sMenuTitle ) : base()
		{
			// Store the menu title.
			this.menuTitle 			= sMenuTitle;
			// Menus take half a second to slide in and half a second to slide out.
			TransitionOnTime        = TimeSpan.FromSeconds( 0.5 );
            TransitionOffTime       = TimeSpan.FromSeconds( 0.5 );
		}

		/// <summary>
		/// Gets the list of menu entry buttons.
		/// </summary>
		protected IList<IMenuEntry> 					MenuEntryList
		{
			get { return m_pIMenuEntry; }	
		}
		
		/// <summary>
		/// Responds to user input, changing menu entries.
		/// </summary>
		public override void HandleInput( CInputState pCInputState )
		{
			// Move to the previous menu entry?
			PlayerIndex pPlayerIndex = CServiceLocator.GetPlayerIndex();

			// Selection is clamped and does not wrap. The sound plays only when the index actually
			// moves.
			if( pCInputState.IsMenuUp( pPlayerIndex  ) && m_iSelectedEntry > 0 )
			{
				m_iSelectedEntry--;
				CAudioRenderer.PlaySound( "Beer.Bottle.Open" );
			}

			// Move to the next menu entry?
			if( pCInputState.IsMenuDown( pPlayerIndex  ) && m_iSelectedEntry < m_pIMenuEntry.Count - 1 )
			{
				m_iSelectedEntry++;
				CAudioRenderer.PlaySound( "Beer.Bottle.Open" );
			}

			// Accept or cancel the menu?
			if( pCInputState.IsMenuSelect( pPlayerIndex ) )
			{
				// Select takes priority over cancel in the same frame. An entry must exist at the
				// selected index, or the lookup throws.
				OnSelectEntry( m_iSelectedEntry );
			}
			else if( pCInputState.IsMenuCancel( pPlayerIndex ) )
			{
				OnCancel();
			}
		}

		/// <summary>
		/// Handler for when the user has chosen a menu entry.
		/// </summary>
		protected virtual void OnSelectEntry( int iEntryIndex )
		{
			m_pIMenuEntry[ m_iSelectedEntry ].OnSelectEntry();
		}

		/// <summary>
		/// Handler for when the user has press the right arrow in
		/// a slider menu.
		/// </summary>
		protected virtual void OnSlideRightEntry( int entryIndex )
		{
			m_pIMenuEntry[ m_iSelectedEntry ].OnSlideRightEntry();
		}


		/// <summary>
		/// Handler for when the user has pressed the left arrow in
		/// a slider menu.
		/// </summary>
		protected virtual void OnSlideLeftEntry( int entryIndex )
		{
			m_pIMenuEntry[ m_iSelectedEntry ].OnSlideLeftEntry();
		}

		/// <summary>
		/// Handler for when the user has cancelled the menu.
		/// </summary>
		protected virtual void OnCancel()
		{
			ExitScreen();
		}
		
		/// <summary>
		/// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
		/// </summary>
		protected void OnCancel( object sender, EventArgs e )
		{
			OnCancel();
		}
		
		/// <summary>
		/// Allows the screen the chance to react now that its transition has finished.
		/// </summary>
		public override void Update( GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen );

			// Update each nested MenuEntry object.
			for( int i = 0; i < m_pIMenuEntry.Count; i++ )
			{
				// Every entry is updated each frame, but only the selected one on an active screen
				// is told it is selected.
				bool isSelected = IsActive && ( i == m_iSelectedEntry );

				m_pIMenuEntry[ i ].Update( this, isSelected, gameTime );
			}
		}
        public override  void Draw( GameTime gameTime )
		{
			// Make some range calculations. Center the entries vertically.
			SpriteBatch pSpriteBatch = ScreenManager.SpriteBatch;
			
			SpriteFont pSpriteFont			 	= ScreenManager.Font;
			
			// The title sits at the centre line and the entries start LineSpacing * 1.25 + 10
			// below it. The same amount is added to the total height, so title and entries
			// together are centred vertically.
			float fTotalHeight = 0f;			

			// Get the total height of all the entries on the menu.
			for( int i = 0; i < m_pIMenuEntry.Count; i++ )
			{
				IMenuEntry pCMenuEntry = m_pIMenuEntry[ i ];

				// Draw advances by the same GetHeight values, so the stack spans exactly this
				// total.
				fTotalHeight += pCMenuEntry.GetHeight( this );
			}			

			// Add fine tuning to the size of the menu text.
			fTotalHeight += ( pSpriteFont.LineSpacing * 1.25f ) + 10.0f;

			// Set up the initial positions for the menu entries.
			Vector2 pMenuEntryStartPosition	= new Vector2( 128 , 
														  ScreenManager.GraphicsDevice.Viewport.Height / 2.0f - fTotalHeight / 2 );
			
			// Set up the initial positions for the selection bar.
			Vector2 pSelectionBarStartPosition	= new Vector2( 128 , 
													  	   	   pMenuEntryStartPosition.Y + pSpriteFont.LineSpacing * 1.25f + 10.0f );
			
			// Transition effect - skew in/out from screen.  The transition distance decreases as it gets closer to the center
			// of the screen.
			
			// Note the ^2 smoothing: squaring the transition position adds easing to the movement.
			
			float instanceTransitionPosition = (float)System.Math.Pow( TransitionPosition, 2 );
			
			// Squaring eases the slide: at TransitionPosition 0.5, the factor is 0.25. That shifts
			// entries 128 px left when coming on and 64 px when going off; at 1.0, the shifts are
			// 512 and 256.
			if( ScreenState == ScreenState.TransitionOn )
			{
				// TransitionPosition value of 0.0 indicates that the transition is DONE.
					pSelectionBarStartPosition.X = pSelectionBarStartPosition.X - instanceTransitionPosition * 512;
			}
			else
			{
				// If the transition is Off, FASTER!
				
				// TransitionPosition value of 0.0 indicates that the transition is START.
				pSelectionBarStartPosition.X = pSelectionBarStartPosition.X - instanceTransitionPosition * 256;
			}		

            // Render the menu entries.
			for( int i = 0; i < m_pIMenuEntry.Count; i++ )
			{
                IMenuEntry pCIMenuEntry     = m_pIMenuEntry[ i ];

				// Determine if the line is selected
				bool isSelected 		= IsActive && ( i == m_iSelectedEntry );
				
				// Render the menu entry
				pCIMenuEntry.Draw( this, pSelectionBarStartPosition, isSelected, isSelected, gameTime );

				// Increment the menu entry position based on the height of selected the entry.
				pSelectionBarStartPosition.Y += pCIMenuEntry.GetHeight( this );   
			}
            // Make the menu title slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).

            // The menu title is vertically centred on its position.
			Vector2 pMenuTitleOrigin 			= pSpriteFont.MeasureString( menuTitle ) / 2;			
		 		   // X origin 0 left-aligns the title on its position; the Y origin keeps it
		 		   // vertically centred there.
		 		   pMenuTitleOrigin.X 		    = 0;
			
			Color pFGColor 				     	= new Color( 94, 104, 164 ) * TransitionAlpha;
			float fMenuTitleSize 				= 1.25f;
                        
            if( ScreenState == ScreenState.TransitionOn )
			{
				// The title shifts at most 256 px left in both transition directions.
				pMenuEntryStartPosition.X = pMenuEntryStartPosition.X - instanceTransitionPosition * 256;
			}
			else
			{
				pMenuEntryStartPosition.X = pMenuEntryStartPosition.X - instanceTransitionPosition * 256;
			}
						
            // Draw the menu title.
			pSpriteBatch.DrawString( pSpriteFont, menuTitle, pMenuEntryStartPosition, pFGColor, 0, pMenuTitleOrigin, fMenuTitleSize, SpriteEffects.None, 0f );
		}
		
		#region Values
		/// <summary>
		/// Gets or sets the current menu entry index.
		/// </summary>
		protected int m_iSelectedEntry;
	
		/// <summary>
		///  The title of this menu.
		/// </summary>
		protected string 	menuTitle;
		
		/// <summary>
		/// Gets the list of menu entry buttons.
		/// </summary>
		protected List<IMenuEntry> 						m_pIMenuEntry = new List<IMenuEntry>();
		#endregion	
	}
}
