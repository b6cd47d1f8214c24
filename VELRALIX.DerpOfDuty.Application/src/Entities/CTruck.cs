/*
 * Moves an object leftward from a fixed start. Reset, which Initialize also calls, puts it hidden
 * at (1114, 600) with velocity 0, and each Update moves it 3 units left regardless of elapsed
 * time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Data.Xml;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CTruck
    {
        #region Variables
        private Vector2 m_vecPosition = new Vector2();
        private float m_fVelocity = 0;
        private bool m_bVisible = false;
        #endregion Variables

        #region Constructors
        public CTruck()
        { }
        #endregion Constructors

        #region Properties
        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }
        public float Velocity
        {
            get { return m_fVelocity; }
            set { m_fVelocity = value; }
        }
        #endregion Properties

        #region Public Methods
        // This method initializes the object.
        public void Initialize()
        {
            Reset();
        }
        // This method resets the object
        public void Reset()
        {
            m_vecPosition.X = 1114;
            m_vecPosition.Y = 600;
            m_fVelocity = 0;
            m_bVisible = false;
        }
        // This method updates the object.
        public void Update(GameTime pGameTime)
        {
            // The step is fixed per call, so at 60 updates per second the object travels 180 units
            // per second. Nothing here stops or hides it, so the caller decides when it is done.
            m_vecPosition.X -= 3;
        }
        #endregion Public Methods
    }
}
