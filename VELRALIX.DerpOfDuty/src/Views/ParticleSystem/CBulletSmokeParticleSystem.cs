/*
 * Configures a particle system for bullet smoke by filling in the base class's tuning values,
 * using the "smoke" texture and alpha blending.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Managers;

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
    public class CBulletSmokeParticleSystem : CParticleSystem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CBulletSmokeParticleSystem(CScreenManager pCScreenManager, int howManyEffects) : base(pCScreenManager, howManyEffects)
        {
        }

        /// <summary>
        /// Initialize the constants for this particle system
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "smoke";

            // Speed, acceleration, lifetime and scale are each given as min/max pairs.
            minInitialSpeed = 20;
            maxInitialSpeed = 200;

            minAcceleration = -10;
            maxAcceleration = -50;

            minLifetime = 1f;
            maxLifetime = 2.5f;

            minScale = 0.5f;
            maxScale = 1;

            minNumParticles = 10;
            maxNumParticles = 20;

            // Spin bounds of ±π/4 radians, that is 45 degrees either way.
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // use alpha blending
            blendState = BlendState.AlphaBlend;

            // A DrawOrder of 100 sets this system's place in the drawing order.
            DrawOrder = 100;
        }
    }
}
