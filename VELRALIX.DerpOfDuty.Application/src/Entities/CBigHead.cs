using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    /// <summary>
    /// Big Head animation object.
    /// </summary>
    public class CBigHead
    {
        #region Variables

        /// <summary>
        /// Velocity.
        /// </summary>
        private float m_fVelocityX;

        /// <summary>
        /// Visibility.
        /// </summary>
        private bool m_bVisible;

        /// <summary>
        /// Position.
        /// </summary>
        private Vector2 m_vecPosition = new Vector2();

        #endregion


        #region Properties

        /// <summary>
        /// Gets and sets Position.
        /// </summary>
        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }

        /// <summary>
        /// Gets and sets Visible.
        /// </summary>
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }

        /// <summary>
        /// Gets and sets VelocityX.
        /// </summary>
        public float VelocityX
        {
            get { return m_fVelocityX; }
            set { m_fVelocityX = value; }
        }

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public CBigHead()
        {
        }

        #endregion


        #region Methods

        /// <summary>
        /// Initializes object.
        /// </summary>
        public void Initialize()
        {
            Reset();
        }


        /// <summary>
        /// Reset to standard setting.
        /// </summary>
        public void Reset()
        {
            // The reset position is below the bottom of a 720-pixel-high screen, so the figure
            // starts out of view and hidden.
            m_vecPosition.X = 640;
            m_vecPosition.Y = 760;
            m_fVelocityX = 0;
            m_bVisible = false;
        }


        /// <summary>
        /// Update based on timer.
        /// </summary>
        /// <param name="pGameTime">Game time.</param>
        public void Update(GameTime pGameTime)
        {
            // Velocity is added once per update and is not scaled by elapsed time, so the speed
            // depends on the frame rate.
            m_vecPosition.X += m_fVelocityX;
        }

        #endregion
    }
}
