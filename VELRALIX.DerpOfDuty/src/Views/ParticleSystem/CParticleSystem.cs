using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
	/// <summary>
	/// Base of the particle systems. A subclass sets the ranges below in InitializeConstants;
	/// AddParticles then starts a burst of particles with values picked within those ranges. The
	/// particles are made once, howManyEffects bursts of maxNumParticles, and reused: a burst that
	/// finds too few free particles starts only those.
	/// </summary>
	public abstract class CParticleSystem : DrawableGameComponent
	{
		#region Constants set by InitializeConstants
		/// <summary>
		/// Asset name of the particle texture, loaded through the game's Content.
		/// </summary>
		protected string		textureFilename;

		/// <summary>
		/// Speed in pixels per second and acceleration in pixels per second squared, both along
		/// the launch direction.
		/// </summary>
		protected float			minInitialSpeed;
		protected float			maxInitialSpeed;
		protected float			minAcceleration;
		protected float			maxAcceleration;

		/// <summary>
		/// Lifetime in seconds, scale of the texture, and spin in radians per second.
		/// </summary>
		protected float			minLifetime;
		protected float			maxLifetime;
		protected float			minScale;
		protected float			maxScale;
		protected float			minRotationSpeed;
		protected float			maxRotationSpeed;

		/// <summary>
		/// Particles per burst, both ends included.
		/// </summary>
		protected int			minNumParticles;
		protected int			maxNumParticles;

		protected BlendState	blendState;
		#endregion

		#region Variables
		private CScreenManager		m_pCScreenManager;
		private int					m_iHowManyEffects;
		private CParticle[]			m_pCParticleArray;
		private Queue<CParticle>	m_pFreeParticleQueue;
		private Texture2D			m_pTexture;
		private Vector2				m_vecOrigin;
		#endregion

		#region Initialize
		/// <param name="pCScreenManager">The screen manager whose SpriteBatch draws the particles.</param>
		/// <param name="iHowManyEffects">How many bursts may be alive at the same time.</param>
		protected CParticleSystem(CScreenManager pCScreenManager, int iHowManyEffects)
			: base(pCScreenManager.Game)
		{
			m_pCScreenManager = pCScreenManager;
			m_iHowManyEffects = iHowManyEffects;
		}

		/// <summary>
		/// Sets the subclass constants, then makes every particle of the pool free.
		/// </summary>
		public override void Initialize()
		{
			InitializeConstants();

			m_pCParticleArray = new CParticle[m_iHowManyEffects * maxNumParticles];
			m_pFreeParticleQueue = new Queue<CParticle>(m_pCParticleArray.Length);
			for (int i = 0; i < m_pCParticleArray.Length; i++)
			{
				m_pCParticleArray[i] = new CParticle();
				m_pFreeParticleQueue.Enqueue(m_pCParticleArray[i]);
			}

			// DrawableGameComponent.Initialize calls LoadContent.
			base.Initialize();
		}

		protected abstract void InitializeConstants();

		/// <summary>
		/// Particles are drawn about the centre of the texture.
		/// </summary>
		protected override void LoadContent()
		{
			m_pTexture = Game.Content.Load<Texture2D>(textureFilename);
			m_vecOrigin = new Vector2(m_pTexture.Width / 2, m_pTexture.Height / 2);

			base.LoadContent();
		}
		#endregion

		#region Particles
		/// <summary>
		/// Starts one burst at vecWhere.
		/// </summary>
		public void AddParticles(Vector2 vecWhere)
		{
			int iNumParticles = (int)CRandomUtility.RandomBetween(minNumParticles, maxNumParticles + 1);

			for (int i = 0; i < iNumParticles && m_pFreeParticleQueue.Count > 0; i++)
			{
				InitializeParticle(m_pFreeParticleQueue.Dequeue(), vecWhere);
			}
		}

		/// <summary>
		/// Launches the particle from vecWhere in a direction from PickRandomDirection; speed and
		/// acceleration both act along that direction.
		/// </summary>
		protected virtual void InitializeParticle(CParticle p, Vector2 vecWhere)
		{
			Vector2 vecDirection = PickRandomDirection();

			float fSpeed = CRandomUtility.RandomBetween(minInitialSpeed, maxInitialSpeed);
			float fAcceleration = CRandomUtility.RandomBetween(minAcceleration, maxAcceleration);
			float fLifetime = CRandomUtility.RandomBetween(minLifetime, maxLifetime);
			float fScale = CRandomUtility.RandomBetween(minScale, maxScale);
			float fRotationSpeed = CRandomUtility.RandomBetween(minRotationSpeed, maxRotationSpeed);

			p.Initialize(vecWhere, vecDirection * fSpeed, vecDirection * fAcceleration, fLifetime, fScale, fRotationSpeed);
		}

		/// <summary>
		/// A unit vector at any angle.
		/// </summary>
		protected virtual Vector2 PickRandomDirection()
		{
			float fAngle = CRandomUtility.RandomBetween(0.0f, MathHelper.TwoPi);

			return new Vector2((float)Math.Cos(fAngle), (float)Math.Sin(fAngle));
		}
		#endregion

		#region Update and Render
		/// <summary>
		/// Moves the live particles; one that has just expired goes back to the free queue.
		/// </summary>
		public override void Update(GameTime pGameTime)
		{
			float fElapsed = (float)pGameTime.ElapsedGameTime.TotalSeconds;

			foreach (CParticle p in m_pCParticleArray)
			{
				if (p.Active)
				{
					p.Update(fElapsed);

					if (!p.Active)
						m_pFreeParticleQueue.Enqueue(p);
				}
			}

			base.Update(pGameTime);
		}

		/// <summary>
		/// Each particle fades in and out over its life (alpha 4t(1-t), t the fraction of its life
		/// gone) and grows from 3/4 to its full scale.
		/// </summary>
		public override void Draw(GameTime pGameTime)
		{
			SpriteBatch pSpriteBatch = m_pCScreenManager.SpriteBatch;

			// The game draws every component inside its own Begin of this batch: the screens
			// queued so far are flushed first, and the batch is begun again as the game left it.
			pSpriteBatch.End();
			pSpriteBatch.Begin(SpriteSortMode.Deferred, blendState);

			foreach (CParticle p in m_pCParticleArray)
			{
				if (!p.Active)
					continue;

				float fLife = p.TimeSinceStart / p.Lifetime;
				float fAlpha = 4.0f * fLife * (1.0f - fLife);
				float fScale = p.Scale * (0.75f + 0.25f * fLife);

				pSpriteBatch.Draw(m_pTexture, p.Position, null, Color.White * fAlpha, p.Rotation, m_vecOrigin, fScale, SpriteEffects.None, 0.0f);
			}

			pSpriteBatch.End();
			pSpriteBatch.Begin();

			base.Draw(pGameTime);
		}
		#endregion
	}
}
