/*
 * Holds the motion and lifetime state of one particle. Initialize overwrites every field, so one
 * instance can be reused for a new particle. Update advances it by dt with simple Euler steps, and
 * Active stays true only until TimeSinceStart reaches Lifetime.
 */
using VELRALIX.Utilities;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Views.ParticleSystem
{
    public class CParticle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;

        private float lifetime, timeSinceStart;
        private float scale, rotation;
        private float rotationSpeed;

        /// <summary>
        /// Lifetime.
        /// </summary>
        public float Lifetime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }

        /// <summary>
        /// TimeSinceStart.
        /// </summary>
        public float TimeSinceStart
        {
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }

        /// <summary>
        /// Scale.
        /// </summary>
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// Rotation.
        /// </summary>
        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        /// <summary>
        /// RotationSpeed.
        /// </summary>
        public float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }

        /// <summary>
        /// Is the particle active?
        /// </summary>
        public bool Active
        {
            // Turns false as soon as TimeSinceStart reaches Lifetime, so a lifetime of 0 or less
            // is inactive from the start. Update does not check it and keeps advancing.
            get { return TimeSinceStart < Lifetime; }
        }

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;

            // ensure we are starting from the beginning
            TimeSinceStart = 0.0f;
            // pick and orientation within (0, 2PI)
            Rotation = CRandomUtility.RandomBetween(0.0f, MathHelper.TwoPi);
        }

        /// <summary>
        /// Velocity is updated before position, so the position step already uses the new velocity.
        /// With zero starting velocity, acceleration (0, 10) and dt 0.1, velocity becomes (0, 1)
        /// and position moves by (0, 0.1). Units follow whatever unit dt is given in.
        /// </summary>
        public void Update(float dt)
        {
            // perform physical updates
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;

            // increase our total time alive for this instance
            TimeSinceStart += dt;
        }
    }
}
