/*
 * A circle given by a centre position and an integer radius, read through two getters that return
 * the stored fields.
 */
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CCircleXml
    {
        #region Fields

        public Vector2 m_vecPosition = new Vector2();
        public int m_iRadius = 0; 

        #endregion Fields

        #region Methods (2)

        // Public Methods (2) 

        public Vector2 GetPosition()
        {
            // Vector2 is a struct, so the caller gets a copy.
            return m_vecPosition;
        }

        public int GetRadius()
        {
            return m_iRadius;
        }

        #endregion Methods
    }
}
