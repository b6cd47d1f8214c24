/*
 * Models an animated object attached to a robot. Its position is the robot's position plus an
 * offset scaled by the robot's scale, and it cycles through frames 1 to 5. Initialize must supply
 * the robot before GetPosition is called. Intersects hides the object on the first hit, so each
 * one can be hit only once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using VELRALIX.DerpOfDuty.Data.Xml;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CBeer
    {
        #region Variables
        private Vector2 m_vecOffset = new Vector2();
        private float m_fVelocity = 0;
        /// <summary>
        /// The 0.5 scale shrinks the hit circles in Intersects; it plays no part in GetPosition.
        /// </summary>
        private float m_fScale = 0.5f;
        private int m_iFrame = 1;
        private bool m_bIsDead = false;
        private bool m_bVisible = true;
        private CImage m_pCImage = null;
        private CRobot m_pCRobot = null;
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;
        #endregion Variables

        #region Constructors
        public CBeer(CImage pCImage, Vector2 vecOffset)
        {
            m_pCImage = pCImage;
            m_vecOffset = vecOffset;
            m_iFrame = 1;
            m_fVelocity = 0;
        }
        #endregion Constructors

        #region Properties
        public Vector2 Offset
        {
            get { return m_vecOffset; }
            set { m_vecOffset = value; }
        }
        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; }
        }
        public bool IsDead 
        { 
            get { return m_bIsDead; }
            set { m_bIsDead = value; }
        }
        public float Velocity
        {
            get { return m_fVelocity; }
            set { m_fVelocity = value; }
        }
        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }
        #endregion Properties

        #region Public Methods
        // This method initializes the object.
        public void Initialize(CRobot pCRobot)
        {
            m_pCRobot = pCRobot;
        }
        public bool Intersects(Vector2 vecPosition)
        {
            if (m_pCImage != null)
            {
                // Once hidden, whether by a hit or by setting Visible, it never reports a hit
                // again.
                if (m_bVisible == true)
                {
                    foreach (CCircle pCCircle in m_pCImage.CircleList)
                    {
                        // The radius is scaled by m_fScale and truncated, so a circle of radius 15
                        // at 0.5 tests with 7. On a hit, the object hides itself before returning
                        // true.
                        if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), (int)(pCCircle.GetRadius() * m_fScale), vecPosition, 1))
                        {
                            m_bVisible = false;
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        // This method returns the current animation frame.
        public int GetFrame()
        {
            return m_iFrame;
        }
        // This method gets the actual position based on the player position
        public Vector2 GetPosition()
        {
            // Throws NullReferenceException until Initialize has set the robot. Passes angle 0 and
            // the offset multiplied by the robot's scale; for example, offset (10, 4) on a robot
            // of scale 2 becomes (20, 8).
            return CVectorUtility.CalculateAdjustedPosition(m_pCRobot.Position, 0, m_vecOffset * m_pCRobot.Scale);
        }
        // This method updates the object.
        public void Update(GameTime pGameTime)
        {
            // Time accumulates across calls. Once it exceeds 100 ms, the frame advances through 1,
            // 2, 3, 4, 5 and back to 1. The accumulator is reset to zero rather than reduced by
            // 100 ms, so the excess is dropped: with 16 ms updates, the frame moves on the seventh
            // call, at 112 ms.
            m_pElapsedTime += pGameTime.ElapsedGameTime;
            if (m_pElapsedTime > TimeSpan.FromMilliseconds(100))
            {
                m_iFrame++;
                if (m_iFrame > 5)
                {
                    m_iFrame = 1;
                }
                m_pElapsedTime = TimeSpan.Zero;
            }
        }

        #endregion Public Methods
    }
}
