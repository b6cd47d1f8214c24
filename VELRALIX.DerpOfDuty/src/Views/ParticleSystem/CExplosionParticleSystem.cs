using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using VELRALIX.DerpOfDuty.GSM.Managers;
namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
    public class CExplosionParticleSystem : CParticleSystem
    {
        public CExplosionParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }


        /// <summary>
        /// Every min equals its max except particle count and spin, so all bursts move, grow and
        /// fade alike.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            // Speed in pixels per second; with the deceleration below a particle travels 500 × 3 /
            // 2 = 750 pixels before stopping.
            minInitialSpeed = 500;
            maxInitialSpeed = 500;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 3.0f;
            maxLifetime = 3.0f;

            minScale = 5;
            maxScale = 5;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Additive blending is very good at creating fiery effects.
            blendState = BlendState.Additive;

            // Higher DrawOrder draws after lower components, putting explosions over other
            // drawables.
            DrawOrder = 200;
        }


        protected override void InitializeParticle(CParticle p, Vector2 where)
        {
            base.InitializeParticle(p, where);

            // The particles start out with an acceleration exactly opposite
            // to their velocity, so they will decelerate. A more complex
            // particle system could instead give them a constant
            // acceleration.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
