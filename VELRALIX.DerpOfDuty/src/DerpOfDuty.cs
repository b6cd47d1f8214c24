using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.GSM.Screens;
using VELRALIX.DerpOfDuty.Views.Audio;


namespace VELRALIX.DerpOfDuty
{
	/*==========================================================
	 * DerpOfDuty
	 * 
	 * @Comment: Main entry point for application.
	 * ==========================================================*/
	public class DerpOfDuty : Game
	{
		#region Constants
		/// <summary>
		/// Back buffer size in pixels; the crash screen wraps text at 1024 and starts at 128,72,
		/// which fits inside this 1280x720 area.
		/// </summary>
		private const int c_iScreenWidth = 1280;
		private const int c_iScreenHeight = 720;
		/// <summary>
		/// Number of frames drawn before the company logo screen is added, so the window presents a
		/// few frames before the first screen loads.
		/// </summary>
		private const int c_iLoadFrame = 5;
		#endregion

		#region Variables
		private GraphicsDeviceManager m_pGraphicsDeviceManager;
		private int m_iDrawCounter;
		private bool m_bCrashOccurred;
		private bool m_bLogoLoading;
		private CScreenManager m_pCScreenManager;
		private Viewport m_pViewport;
		private Exception m_pException;
		private SpriteFont m_pConsoleSpriteFont;
		private StringBuilder m_sbText = new StringBuilder(100);
		private Color m_pGreenColor = new Color(115, 238, 149) * 1.0f;
		#endregion

		#region Initialize
		/*==========================================================
		 * DerpOfDuty
		 * 
		 * @comment Main entry point for application constructor.
		 * 
		 *==========================================================*/
		public DerpOfDuty(string[] sArgArray)
		{
			try
			{
				m_pGraphicsDeviceManager = new GraphicsDeviceManager(this);

				m_pGraphicsDeviceManager.PreferredBackBufferWidth = c_iScreenWidth;
				m_pGraphicsDeviceManager.PreferredBackBufferHeight = c_iScreenHeight;

				Content.RootDirectory = "Content";
				// With a fixed time step of 1/60 second, Update is called about 60 times per
				// second regardless of the draw rate.
				this.IsFixedTimeStep = true;
				TargetElapsedTime = System.TimeSpan.FromSeconds(1.0 / 60.0);

				// Only the first argument is checked, and without regard to case, so "TRIAL" and
				// "trial" both turn on simulated trial mode.
				if(sArgArray != null && sArgArray.Length > 0 && sArgArray[0].ToLower() == "trial")
				{
					Guide.SimulateTrialMode = true;
				}

				// Create the screen manager component
				m_pCScreenManager = new CScreenManager(this);
				// The screen manager is added as a component so that base.Update and base.Draw
				// drive it every frame.
				Components.Add(m_pCScreenManager);
				ResetElapsedTime();
			}
			catch(Exception pException)
			{
				throw pException;
			}
        }
		#endregion

		#region Content
		/*==========================================================
		 * Initialize
		 * 
		 * @comment Initialize will be called once per game and is the
		 *	place to set up components and services.
		 *  
		 *==========================================================*/
		protected override void Initialize()
		{
			//Add GamerServicesComponent.
			Components.Add(new GamerServicesComponent(this));

			//Create audio component and renderer.
			CAudioComponent pCAudioComponent = new CAudioComponent(this);
			// The audio component is initialized before it is registered, so anything that looks
			// it up through Services receives it ready to use.
			pCAudioComponent.Initialize();

			// Create the Service Locator and register the service. Update in
			// any services that access the service.
			Services.AddService(typeof(CAudioComponent), pCAudioComponent);

			//Create the audio renderer.
			CAudioRenderer.Initialize(this);

			//Reset game timer.
			ResetElapsedTime();
			// Components added above are initialized here by base.Initialize, so it has to run
			// after they are added.
			base.Initialize();
		}

		/*==========================================================
		 * LoadContent
		 * 
		 * @comment LoadContent will be called once per game and is the
		 *	place to load all of your content.
		 *  
		 *==========================================================*/
		protected override void LoadContent()
		{
			try
			{
				//Load back buffer.
				m_pViewport = GraphicsDevice.Viewport;

				// content
				m_pConsoleSpriteFont = Content.Load<SpriteFont>("Textures\\Fonts\\Moire-12");
			
				//Load base..
				base.LoadContent();
				// Resetting elapsed time after loading keeps the first Update from seeing a large
				// time step caused by load time.
				ResetElapsedTime();
			}
			catch(Exception pException)
			{
				throw pException;
			}
		}
		
		/*==========================================================
		 * UnLoadContent
		 * 
		 * @comment UnloadContent will be called once per game and is the
		 *	place to unload content.
		 *==========================================================*/
		protected override void UnloadContent()
		{
			base.UnloadContent();
		}
		#endregion

		#region Cleanup
		/*==========================================================
         * Dispose
         * 
         * @comment Cleans up when game has exited.
         *==========================================================*/
		protected override void Dispose(Boolean disposing)
		{
			try
			{
				base.Dispose(disposing);
				m_pGraphicsDeviceManager = null;
			}
			catch(Exception pException)
			{
				// A failure while disposing is stored as a crash state instead of being thrown out
				// of Dispose.
				EnableCrashState(pException);
			}
		}
		#endregion

		#region State Pattern Management
		/*==========================================================
		 * EnableCrashState
		 * 
		 * @comment changes game state to crash.
		 *==========================================================*/
		public void EnableCrashState(Exception pException)
		{
			// Remember the exception so we can display it later.
			m_pException = pException;
			// Once set, this flag is never cleared, so Update stops and Draw shows only the error
			// screen from then on.
			m_bCrashOccurred = true;
		}
		#endregion

		#region Utility Functions
		/// <summary>
		/// Greedy word wrap: words are split on spaces and a newline is inserted before any word
		/// that would push the line wider than iWidth pixels. A single word wider than iWidth still
		/// stays on its own line. Each line keeps a trailing space.
		/// </summary>
		private string ParseText(string text, int iWidth)
		{
			string sLine = string.Empty;
			string sReturn = string.Empty;
			foreach (string sWord in text.Split(' '))
			{
				// A line is only broken once it holds a word, so an overflowing first word
				// stays on the first line.
				if (sLine.Length > 0 && m_pConsoleSpriteFont.MeasureString(sLine + sWord).X > iWidth)
				{
					sReturn = sReturn + sLine + '\n';
					sLine = string.Empty;
				}

				sLine = sLine + sWord + ' ';
			}

			return sReturn + sLine;
		}
		#endregion

		#region Update and Render
		/*==========================================================
		 * Update
		 * 
		 * @comment Update will be called once per frame and is the
		 *	place to update the status of any variables/objects.
		 *==========================================================*/
		protected override void Update(GameTime pGameTime)
		{
			try
			{
				//If crash state has not been entered then proceed.
				if(!m_bCrashOccurred)
				{
					//After draw counter has been incremented to specific value then proceed.
					if(!m_bLogoLoading && m_iDrawCounter >= c_iLoadFrame)
					{
						m_bLogoLoading = true;
						m_pCScreenManager.AddScreen( new CCompanyLogoScreen());
					}

					// Screens and other components are updated only while no crash has happened.
					base.Update(pGameTime);
				}

			}
			catch(Exception pException)
			{
				// Exceptions here are stored for the crash screen instead of ending the game.
				EnableCrashState(pException);
			}
		}

		/*==========================================================
		 * Draw
		 * 
		 * @comment Draw method that is called once per frame and is the
		 *	place to call all documents to render.
		 *==========================================================*/
		protected override void Draw(GameTime pGameTime)
		{
			if(!m_bCrashOccurred)
			{
				try
				{
					//If not loading then increment counter.
					if(!m_bLogoLoading)
					{
						// Counting stops once the logo screen has been added, which keeps the
						// counter from growing without limit.
						m_iDrawCounter++;
					}
					
					// Start up the spritebatch
					m_pCScreenManager.SpriteBatch.Begin();
					
					//Clear screen.
					m_pGraphicsDeviceManager.GraphicsDevice.Clear(Color.Black);

					// Screens draw into the batch that was begun above, so they must not call
					// Begin on it themselves.
					base.Draw(pGameTime);

					m_pCScreenManager.SpriteBatch.End();
				}
				catch(Exception pException)
				{
					EnableCrashState(pException);
				}
				finally
				{
					// When Draw succeeded, End has already run and the second call throws, which
					// the empty catch swallows. On failure, this call closes the batch so the next
					// Begin can work.
					try
					{
						// Once sprite batch process has been completed, end the text batch.
						m_pCScreenManager.SpriteBatch.End();
					}
					catch { }
				}
			}
			else
			{
				//Create info item to display on screen.
				Vector2 vTextPosition = new Vector2();
				
				// Start up the spritebatch
				m_pCScreenManager.SpriteBatch.Begin();

				// Clear the back buffer.
				m_pGraphicsDeviceManager.GraphicsDevice.Clear(Color.Black);

				// The error text starts at 10% of the screen width and height, 128,72 on the
				// 1280x720 buffer.
				vTextPosition = new Vector2(128, 72);
				m_pCScreenManager.SpriteBatch.DrawString(m_pConsoleSpriteFont, "PLEASE CONTACT 'WWW.PELRILIN.COM'", vTextPosition, Color.White);
				vTextPosition.Y += m_pConsoleSpriteFont.LineSpacing * 1 + 10;
				m_pCScreenManager.SpriteBatch.DrawString(m_pConsoleSpriteFont, "ERROR DETAILS:", vTextPosition, m_pGreenColor);
				vTextPosition.Y += m_pConsoleSpriteFont.LineSpacing * 1 + 10;
				m_pCScreenManager.SpriteBatch.DrawString(m_pConsoleSpriteFont, ParseText(m_pException.Message, 1024), vTextPosition, Color.White);
				// The next block starts below the wrapped message, measured by its full height,
				// plus a 10 pixel gap.
				vTextPosition.Y += m_pConsoleSpriteFont.MeasureString(ParseText(m_pException.Message, 1024)).Y * 1 + 10;
				m_pCScreenManager.SpriteBatch.DrawString(m_pConsoleSpriteFont, ParseText(m_pException.StackTrace, 1024), vTextPosition, m_pGreenColor);

				// Fin
				m_pCScreenManager.SpriteBatch.End();
			}
		}
		#endregion
	}
}
