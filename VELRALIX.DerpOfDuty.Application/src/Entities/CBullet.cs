using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    /// <summary>
    /// A shot of the target shooter, made at the crosshair. Its Scale shrinks on every Update and
    /// reaches exactly 0 once, on the update where a hit counts; the bullet is dead from then on.
    /// </summary>
    public class CBullet
    {
        /// <summary>
        /// Updates a shot lives for, a quarter of a second at 60 updates per second.
        /// </summary>
        const int c_iLifeFrames = 15;

        Vector2 m_vecPosition;
        float m_fScale;
        int m_iFramesLeft;
        bool m_bIsDead;

        public CBullet(Vector2 vecPosition)
        {
            m_vecPosition = vecPosition;
        }

        public void Initialize()
        {
            m_iFramesLeft = c_iLifeFrames;
            m_fScale = 1.0f;
            m_bIsDead = false;
        }

        /// <summary>
        /// Counts whole frames down, so the last one sets the scale to exactly 0.
        /// </summary>
        public void Update(GameTime pGameTime)
        {
            m_iFramesLeft--;

            if (m_iFramesLeft <= 0)
            {
                m_fScale = 0f;
                m_bIsDead = true;
            }
            else
            {
                m_fScale = (float)m_iFramesLeft / c_iLifeFrames;
            }
        }

        #region properties
        public Vector2 Position
        {
            get { return m_vecPosition; }
        }
        public float Scale
        {
            get { return m_fScale; }
        }
        public bool IsDead
        {
            get { return m_bIsDead; }
        }
        #endregion
    }
}
