using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Input;
using VELRALIX.DerpOfDuty.GSM.Screens;
using VELRALIX.DerpOfDuty.Views.Factory;
using System.Collections.Generic;

namespace VELRALIX.DerpOfDuty.GSM.Managers
{
    /// <summary>
    /// The CScreenManager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class CScreenManager : DrawableGameComponent
    {		
    	public 		int								TestCounter;
		public 		int								TestCounter2;
		public 		int								TestCounter3;

    	
    	SpriteBatch										m_pSpriteBatch;
    	SpriteFont 										m_pSpriteFont;

        Texture2D 										m_pBlankTexture;

        /// <summary>
        /// Screens added before Initialize are loaded by the loop in LoadContent; after it,
        /// AddScreen loads them itself.
        /// </summary>
        bool 											isInitialized;

        bool 											traceEnabled;
    	
        public SpriteBatch SpriteBatch
        {
            get { return m_pSpriteBatch; }
        }
    
        public SpriteFont Font
        {
            get { return m_pSpriteFont; }
        }

        /// <summary>
        /// If true, the manager prints out a list of all the screens
        /// each time it is updated. This can be useful for making sure
        /// everything is being added and removed at the right times.
        /// </summary>
        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="pGame"></param>
        public CScreenManager(Game pGame) : 
		base( pGame )
        {
        }


        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            // DrawableGameComponent.Initialize calls LoadContent, so screens already added are
            // loaded there. Setting the flag afterwards keeps AddScreen from loading them a second
            // time.
            base.Initialize();

            isInitialized = true;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager pContentManager =  Game.Content;

			m_pSpriteBatch = new SpriteBatch( GraphicsDevice );
            
            // Registers the batch so other components can fetch it from Game.Services. A second
            // registration of the SpriteBatch type throws.
            Game.Services.AddService( typeof( SpriteBatch ), m_pSpriteBatch );

			m_pSpriteFont 	= CFontFactory.GetInstance().GetGuiFont( Game, GuiFonts.MoireExtraBold36SpriteFont );
            m_pBlankTexture = pContentManager.Load<Texture2D>( @"Textures\Gui\blank" );

            // Tell each of the screens to load their content.
            foreach (IGameScreen pGameScreen in screens )
            {
                pGameScreen.LoadContent();
            }
        }
		
        public void ExitToMainMenu()
        {           
			// Removes screens from the top down until three remain; the bottom three are kept.
			// With 6 screens, indices 5, 4 and 3 go. With fewer than 4 screens, nothing is
			// removed.
			for( int i = screens.Count; i >= 4; i-- )
			{
                RemoveScreen(screens[i - 1]);			
			}
        }


        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {			
			// Free the textures, etc...
            foreach (IGameScreen pGameScreen in screens )
            {
                pGameScreen.UnloadContent();
            }
        }
    	/// <summary>
		/// Adds a new screen to the screen manager.
		/// </summary>
		public void AddScreen( IGameScreen screen )
		{
			// Set before LoadContent because screens use ScreenManager while loading.
			screen.ScreenManager = this;
			// Cleared so a screen that exited earlier can be added again.
			screen.IsExiting = false;
				
			// If we have a graphics device, tell the screen to load content.
			if( isInitialized )
			{
				screen.LoadContent();
			}
				
			// Appending makes the new screen the topmost: it is updated and given input first, and
			// drawn last.
			screens.Add( screen );
		}
    	
		public void RemoveScreen( IGameScreen screen )
		{
			// If we have a graphics device, tell the screen to unload content.
			if( isInitialized )
			{
				screen.UnloadContent();
			}
				
			screens.Remove(screen);
			// Also dropped from the working list, so a screen removed while Update is iterating is
			// not updated later in the same frame.
			screensToUpdate.Remove(screen);
		}
		
		public IGameScreen[] GetScreens()
		{
			// Returns a copy, so callers may add or remove screens while walking it.
			return screens.ToArray();
		}

        /// <summary>
        /// Helper draws a translucent black fullscreen sprite, used for fading
        /// screens in and out, and for darkening the background behind popups.
        /// </summary>
        public void FadeBackBufferToBlack( float alpha )
        {
            // SpriteBatch.Draw only works between Begin and End, so this must be called while
            // m_pSpriteBatch is begun.
            m_pSpriteBatch.Draw( m_pBlankTexture, GraphicsDevice.Viewport.Bounds, Color.Black * alpha );
        }


        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        public override void Update( GameTime pGameTime )
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (IGameScreen pGameScreen in screens )
            {
                screensToUpdate.Add( pGameScreen );
            }

            // When the game window is not active, every screen is told another screen has focus,
            // so none receive input.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while ( screensToUpdate.Count > 0 )
            {
                // Pop the topmost screen off the waiting list.
                IGameScreen screen = screensToUpdate[ screensToUpdate.Count - 1 ];

                // Popping from the end visits screens top to bottom, so the topmost one is updated
                // and offered input first.
                screensToUpdate.RemoveAt( screensToUpdate.Count - 1 );

                // Update the screen.
                screen.Update( pGameTime, otherScreenHasFocus, coveredByOtherScreen );

                if ( (screen.ScreenState == ScreenState.TransitionOn ) || 
                     (screen.ScreenState == ScreenState.Active ) )
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if ( !otherScreenHasFocus )
                    {
                        screen.HandleInput( input );

                        // Only the first screen in TransitionOn or Active state gets input each
                        // frame.
                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if ( !screen.IsPopup && ( screen.ScreenState != ScreenState.Hidden ) )
                    {
                        // Popups leave the screens beneath them uncovered; any other active screen
                        // marks everything below as covered.
                        coveredByOtherScreen = true;
                    }
                }
            }

        }
        /// <summary>
        /// Renders all the screens to their appropriate times.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw( GameTime gameTime )
        {
            // Draws bottom to top so upper screens paint over lower ones. The list is enumerated
            // directly, so a screen's Draw must not add or remove screens, or the enumerator
            // throws.
            foreach( IGameScreen pGameScreen in screens )
            {
                if( ScreenState.Hidden != pGameScreen.ScreenState )
                {
                    pGameScreen.Draw( gameTime );
                }
            }
        }
        
        /// <summary>
        /// List of game screens.
        /// </summary>
        List<IGameScreen> 								screens = new List<IGameScreen>();
        /// <summary>
        /// Working copy rebuilt every Update from screens.
        /// </summary>
        List<IGameScreen> 								screensToUpdate = new List<IGameScreen>();			
        
        /// <summary>
        /// Input state.
        /// </summary>
        CInputState 									input = new CInputState();
	}
}
