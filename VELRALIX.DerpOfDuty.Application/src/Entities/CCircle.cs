/*
 * Holds one hit circle: a local position, an integer radius, and a transformed position cached by
 * CalcTransformedPosition. Callers first place the circle against an owner's position, angle and
 * optional scale, and then read GetTransformedPosition, as the actors' Intersects methods do.
 * Until then, the transformed position is zero.
 */
using Microsoft.Xna.Framework;
using VELRALIX.DerpOfDuty.Data.Xml;
using VELRALIX.Utilities;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CCircle
    {
        #region Variables
        private Vector2 m_vecPosition;
        private int m_iRadius;
        public CCircle Clone()
        {
            CCircle pCCircle = new CCircle();
            // The cached transformed position is not copied, so a clone reads Vector2.Zero until
            // it is recalculated.
            pCCircle.m_vecPosition = m_vecPosition;
            pCCircle.m_iRadius = m_iRadius;
            return pCCircle;
        }
        #endregion Variables

        #region Locals
        private Vector2 m_vecTransformedPosition = Vector2.Zero;
        #endregion Locals

        #region Constructors
        public CCircle(int iX, int iY, int iRadius)
        {
            m_vecPosition.X = iX;
            m_vecPosition.Y = iY;
            m_iRadius = iRadius;
        }
        public CCircle()
        {
        }
        public static CCircle Create(CCircleXml pCCircleXml)
        {
            // The position and radius come from the XML object's getters.
            CCircle pCCircle = new CCircle();
            pCCircle.m_vecPosition = pCCircleXml.GetPosition();
            pCCircle.m_iRadius = pCCircleXml.GetRadius();
            return pCCircle;
        }
        #endregion Constructors

        #region Properties
        public Vector2 Position
        {
            get { return m_vecPosition; }
            set { m_vecPosition = value; }
        }
        public int Radius
        {
            get { return m_iRadius; }
            set { m_iRadius = value; }
        }
        #endregion Properties

        #region Public Methods
        public int GetRadius()
        {
            return m_iRadius;
        }
        public void CalcTransformedPosition(Vector2 vecPosition, float fAngle)
        {
            // The stored Y is negated before use, so a circle at local (4, 6) is passed as offset
            // (4, -6) together with the angle.
            m_vecTransformedPosition = CVectorUtility.CalculateAdjustedPosition(vecPosition, fAngle, new Vector2(m_vecPosition.X, -m_vecPosition.Y));
        }
        public void CalcTransformedPosition(Vector2 vecPosition, float fAngle, float fScale)
        {
            // The scale multiplies the flipped offset, not the radius, so (4, 6) at scale 2
            // becomes (8, -12); scaling the radius is left to the caller.
            m_vecTransformedPosition = CVectorUtility.CalculateAdjustedPosition(vecPosition, fAngle, new Vector2(m_vecPosition.X, -m_vecPosition.Y) * fScale);
        }
        public Vector2 GetTransformedPosition()
        {
            return m_vecTransformedPosition;
        }
        #endregion Public Methods
    }
}
