/*
 * Configures a smoke particle system with the "smoke" texture. It emits 10 to 20 particles with
 * speeds of 40 to 200, lifetimes of 1 to 2.5 seconds, and scales of 1 to 2. The base
 * InitializeParticle is kept, so acceleration comes from the configured range rather than from
 * velocity as in the explosion systems.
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
    public class CHandSmokeParticleSystem : CParticleSystem
    {
        #region Constructor

        /// <summary>
        /// Constructs a new smoke particle system.
        /// </summary>
        /// <param name="pCScreenManager"></param>
        public CHandSmokeParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects) { }

        #endregion Constructor

        #region Instance Methods

        /// <summary>
        /// Set the speed range of the smoke.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "smoke";

            minInitialSpeed = 40f;
            maxInitialSpeed = 200f;

            minAcceleration = -20f;
            maxAcceleration = -50f;

            minLifetime = 1f;
            maxLifetime = 2.5f;

            minScale = 1f;
            maxScale = 2f;

            minNumParticles = 10;
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Alpha blending lets the smoke obscure what lies behind it instead of brightening it.
            // A DrawOrder of 100 is lower than the explosion systems' 200.
            blendState = BlendState.AlphaBlend;
            DrawOrder = 100;
        }

        #endregion Instance Methods
    }
}
