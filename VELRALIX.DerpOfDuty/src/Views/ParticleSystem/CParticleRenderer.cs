/*
 * Creates a fixed set of particle systems, registers each one as a game component, and offers
 * methods that spawn bursts into them. Initialize must run before any Add method, because the
 * system fields are only assigned there. Once registered, the game loop drives the systems; this
 * class only tells them where to emit. Most spawn methods feed a flash system and a smoke system
 * at the same point, and the smoke plume is paced by a countdown timer.
 */
using VELRALIX.DerpOfDuty.Application.Entities;
using VELRALIX.DerpOfDuty.Application.Locator;
using VELRALIX.DerpOfDuty.Application.Containers;

using Microsoft.Xna.Framework;
using VELRALIX.DerpOfDuty.GSM.Managers;

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
	public class CParticleRenderer
	{	
		/// <summary>
		/// Constructor. Sets the local data..
		/// </summary>
		/// <param name="pCScreenManager">The screen manager instance.</param>
		public CParticleRenderer(CScreenManager pCScreenManager)
		{
			// The screen manager is passed to every system it creates and is also used to reach
			// the game's component collection.
			m_pCScreenManager = pCScreenManager;		
		}
		
		/// <summary>
		/// The enumeration State.
		/// </summary>
		enum State
		{
			Explosions,
			SmokePlume
		}
			
		/// <summary>
		/// This method creates the particle systems and adds each of them as a
		/// game component.
		/// </summary>
		public void Initialize()
		{
			// Each new system is added to Game.Components; calling Initialize again would create
			// and register a second, separate set.
			m_pCExplosionParticleSystem = new CExplosionParticleSystem(m_pCScreenManager, 1);
        	m_pCScreenManager.Game.Components.Add(m_pCExplosionParticleSystem);

			m_pCExplosionSmokeParticleSystem = new CExplosionSmokeParticleSystem(m_pCScreenManager, 2);
        	m_pCScreenManager.Game.Components.Add(m_pCExplosionSmokeParticleSystem);

			m_pCSmokePlumeParticleSystem = new CSmokePlumeParticleSystem(m_pCScreenManager, 9);
        	m_pCScreenManager.Game.Components.Add(m_pCSmokePlumeParticleSystem);
	
			m_pCBulletSmokeParticleSystem = new CBulletSmokeParticleSystem(m_pCScreenManager, 2);
			m_pCScreenManager.Game.Components.Add(m_pCBulletSmokeParticleSystem);

			m_pCBulletExplosionParticleSystem = new CBulletExplosionParticleSystem(m_pCScreenManager, 1);
			m_pCScreenManager.Game.Components.Add(m_pCBulletExplosionParticleSystem);
			
			m_pCHandSmokeParticleSystem = new CHandSmokeParticleSystem(m_pCScreenManager, 2);
			m_pCScreenManager.Game.Components.Add( m_pCHandSmokeParticleSystem );
			
			m_pCHandExplosionParticleSystem = new CHandExplosionParticleSystem(m_pCScreenManager, 1);
			m_pCScreenManager.Game.Components.Add( m_pCHandExplosionParticleSystem );
		}
		
		/// <summary>
		/// The following methods add the various ParticleSystems to the ParticleRenderer.
		/// </summary>
		/// <param name="dt"></param>
		public void AddSmokePlumeParticles( float dt )
		{
			// timeTillPuff starts at 0, so the first call with a positive dt emits at once. After
			// that, with dt of 0.016, the timer goes from 0.5 to below zero on the 32nd call. At
			// most one puff is emitted per call, and the timer is set back to the full interval,
			// not to the overshoot.
			timeTillPuff -= dt;
			if( timeTillPuff < 0)
			{
				Vector2	vecPosition	= Vector2.Zero;
				// The plume position is a fixed point and does not depend on any argument.
				vecPosition.X = 640;
				vecPosition.Y = 720;
				m_pCSmokePlumeParticleSystem.AddParticles( vecPosition );
				
				timeTillPuff = TimeBetweenSmokePlumePuffs;
			}
		}
		
		public void AddLargeExplosions( )
		{
			// Both systems receive the same fixed point, so the flash and its smoke overlap.
			Vector2	vecPosition	= Vector2.Zero;
			vecPosition.X = 640;
			vecPosition.Y = 360;
			
			m_pCExplosionParticleSystem.AddParticles( vecPosition );
			m_pCExplosionSmokeParticleSystem.AddParticles( vecPosition );
		}
		
		public void AddSmallSmoke( Vector2 vecPosition )
		{
			// Only bullet smoke is spawned here; AddSmallExplosions adds the bullet flash to the
			// same smoke.
			m_pCBulletSmokeParticleSystem.AddParticles(vecPosition);
		}
		
		public void AddSmallExplosions( Vector2 vecPosition )
		{	
			m_pCBulletExplosionParticleSystem.AddParticles(vecPosition);
			m_pCBulletSmokeParticleSystem.AddParticles(vecPosition);
		}
		
		public void AddMediumExplosions( Vector2 vecPosition )
		{
			// The medium burst pairs its own flash and smoke systems, separate from the bullet
			// ones.
			m_pCHandExplosionParticleSystem.AddParticles( vecPosition );
			m_pCHandSmokeParticleSystem.AddParticles( vecPosition );
		}

		/// <summary>
		/// Walks the live bullets of the current level.
		/// </summary>
		/// <param name="pGameTime"></param>
		public void Update( GameTime pGameTime )
		{
			CLevel	pCLevel	= CModelLocator.GetLevel();
			
			foreach( CBullet pCBullet in pCLevel.BulletList )
			{
				if( !pCBullet.IsDead )
				{
					float fScale = pCBullet.Scale;
				}
			}
		}
		
		#region Lookup table.

		const int m_iNumberOfStates = 2;
		#endregion
		/**************************************************************************/
		#region Update time variables.
		const float m_fTimeBetweenExplosions = 6.0f;
		/// <summary>
		/// This interval is in the same units as the dt given to AddSmokePlumeParticles.
		/// </summary>
		const float TimeBetweenSmokePlumePuffs = 0.5f;
		
		#endregion
		/**************************************************************************/		
		#region Particle System Data
		CScreenManager			m_pCScreenManager;
		
		CExplosionParticleSystem m_pCExplosionParticleSystem;
		CExplosionSmokeParticleSystem m_pCExplosionSmokeParticleSystem;
		CSmokePlumeParticleSystem m_pCSmokePlumeParticleSystem;
		
		CBulletSmokeParticleSystem m_pCBulletSmokeParticleSystem;
		CBulletExplosionParticleSystem m_pCBulletExplosionParticleSystem;
		
		CHandSmokeParticleSystem m_pCHandSmokeParticleSystem;
		CHandExplosionParticleSystem m_pCHandExplosionParticleSystem;
			
		/// <summary>
		/// Countdown to the next plume puff; it holds its default of 0 until the first call.
		/// </summary>
		private float		timeTillPuff;
		#endregion
	}
}
