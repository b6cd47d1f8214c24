using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
    #region Smoke Plume Implementation

    /// <summary>
    /// Custom particle system for creating a giant plume of long lasting smoke.
    /// </summary>
    public class CSmokePlumeParticleSystem : CParticleSystem
    {
        public CSmokePlumeParticleSystem(CScreenManager pCScreenManager, int howManyEffects)
            : base(pCScreenManager, howManyEffects)
        { }

        protected override void InitializeConstants()
        {
            textureFilename = "smoke";

            minInitialSpeed = 20;
            maxInitialSpeed = 100;

            // Base acceleration is zero, and the only drift is the X acceleration added in
            // InitializeParticle.
            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 5f;
            maxLifetime = 7f;

            minScale = 0.5f;
            maxScale = 1.0f;

            minNumParticles = 7;
            maxNumParticles = 15;

            // Spin ranges within ±π/8 radians (±22.5 degrees).
            minRotationSpeed = -MathHelper.PiOver4 / 2.0f;
            maxRotationSpeed = MathHelper.PiOver4 / 2.0f;

            // Set the blend state; smoke uses alpha blending
            blendState = BlendState.AlphaBlend;

            // Set the DrawOrder so smoke always goes on top of fire
            DrawOrder = 100;
        }


        protected override Vector2 PickRandomDirection()
        {
            // 80 to 100 degrees keeps launches within 10 degrees of straight up.
            float fAngle = CRandomUtility.RandomBetween( MathHelper.ToRadians(80), MathHelper.ToRadians(100) );

            Vector2 vDirection = Vector2.Zero;

            vDirection.X = (float)Math.Cos( fAngle );
            // Negated because screen Y grows downward. For example, 90 degrees gives (0, -1),
            // which points up.
            vDirection.Y = -(float)Math.Sin( fAngle );

            return vDirection;
        }

        /// <summary>
        /// Override the base class's InitializeParticle: smoke particles get an extra random acceleration in the x-direction
        /// </summary>
        protected override void InitializeParticle(CParticle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            // Added after the base call so the base initialization cannot overwrite it; 10 to 50
            // is always positive, so smoke drifts toward +X.
            p.Acceleration.X += CRandomUtility.RandomBetween(10, 50);
        }

    }

    #endregion
}
