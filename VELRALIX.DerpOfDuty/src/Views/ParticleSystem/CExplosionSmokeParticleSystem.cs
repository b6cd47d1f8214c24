using VELRALIX.DerpOfDuty.GSM.Managers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
    /// <summary>
    /// A particle system for creating an explosion effect with dark smoke.
    /// </summary>
    public class CExplosionSmokeParticleSystem : CParticleSystem
    {
        /// <summary>
        /// Constructs a new CExplosionSmokeParticleSystem.
        /// </summary>
        /// <param name="pCScreenManager">The screen manager that this component will be attached to.</param>
        /// <param name="howManyEffects">How many effects we expect to use simultaneously.</param>
        public CExplosionSmokeParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }


        protected override void InitializeConstants()
        {
            // Every min/max pair below is set equal except the particle count and rotation speed,
            // so each smoke puff starts at the same speed, lifetime and scale.
            textureFilename = "smoke";

            minInitialSpeed = 300f;
            maxInitialSpeed = 300f;

            // A negative acceleration slows the particles from their 300 starting speed, so the
            // smoke billows outward and then hangs in place.
            minAcceleration = -50f;
            maxAcceleration = -50f;

            minLifetime = 4f;
            maxLifetime = 4f;

            minScale = 5.0f;
            maxScale = 5.0f;

            minNumParticles = 10;
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Use alpha blending.
            blendState = BlendState.AlphaBlend;

            // This draw order decides where the smoke falls among the other drawable components
            // attached to the screen manager.
            DrawOrder = 100;
        }
    }
}
