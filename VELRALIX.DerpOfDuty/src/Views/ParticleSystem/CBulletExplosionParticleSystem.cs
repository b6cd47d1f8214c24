/*
 * Configures a particle system for bullet explosions using the "explosion" texture. It emits 20 to
 * 25 particles with speeds of 40 to 70, lifetimes of 0.5 to 3 seconds, half to full scale, and
 * slow spin, drawn with additive blending.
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
    public class CBulletExplosionParticleSystem : CParticleSystem
    {
        public CBulletExplosionParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            minInitialSpeed = 40;
            maxInitialSpeed = 70;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 0.5f;
            maxLifetime = 3.0f;

            minScale = 0.5f;
            maxScale = 1.0f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Additive blending brightens overlapping particles. A DrawOrder of 200 matches the
            // hand explosion and is higher than the hand smoke's 100.
            blendState = BlendState.Additive;
            DrawOrder = 200;
        }

        protected override void InitializeParticle(CParticle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            // Replaces the base acceleration with one that brings the particle to rest exactly at
            // the end of its life. For example, a velocity of 60 and a lifetime of 2 seconds give
            // an acceleration of -30 per second squared.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
