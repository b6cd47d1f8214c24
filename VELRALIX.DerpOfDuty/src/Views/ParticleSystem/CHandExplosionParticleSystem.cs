/*
 * Configures a larger, faster variant of the bullet explosion for hand explosions. It uses the
 * same texture, particle count, lifetimes, spin and additive blending, but with initial speeds of
 * 80 to 140 and scales of 1 to 2. Each particle's acceleration is then derived from its velocity
 * so that it slows evenly to a stop when its lifetime runs out.
 */
#region Using Statements

using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Views.ParticleSystem;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion Using Statements

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
    public class CHandExplosionParticleSystem : CParticleSystem
    {
        #region Constructor

        /// <summary>
        /// Constructs a new explosion particle system.
        /// </summary>
        /// <param name="pCScreenManager"></param>
        /// <param name="howManyEffects">How many effects we expect to use simultaneously.</param>
        public CHandExplosionParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects) { }

        #endregion Constructor

        #region Instance Methods

        /// <summary>
        /// Set the speed range of the explosion.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            // These are roughly double the bullet explosion's speed range of 40 to 70, so the
            // burst spreads further.
            minInitialSpeed = 80f;
            maxInitialSpeed = 140f;

            minAcceleration = 0f;
            maxAcceleration = 0f;

            minLifetime = 0.5f;
            maxLifetime = 3f;

            minScale = 1f;
            maxScale = 2f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            blendState = BlendState.Additive;
            DrawOrder = 200;
        }

        protected override void InitializeParticle(CParticle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            // Runs after the base setup so that it overwrites the zero acceleration range. For
            // example, a speed of 120 with a 1.5-second lifetime decelerates at 80 per second
            // squared and stops exactly as the particle expires.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }

        #endregion Instance Methods
    }
}
