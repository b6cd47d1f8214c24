/*
 * Holds one actor's placement and state as public fields: position, angle, scale, draw order,
 * visibility and enabled flags, and optional OIDs for an image, an inventory image and a combine
 * group.
 */
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CActorXml
    {
        #region Fields (14)

        public float m_fAngle;
        public int m_iDrawOrder;
        public string m_sName;
        public bool m_bVisible;
        public bool m_bEnabled;
        /// <summary>
        /// These nullable OIDs stay null when no value is set.
        /// </summary>
        public int? m_iImageOID = null;
        public int? m_iInventoryImageOID = null;
        public bool m_bIsViewableAsInventory;
        public bool m_bIsPerson;
        public bool m_bIsCombineResult;
        public int? m_iCombineGroup = null;
        public int m_iOID;
        /// <summary>
        /// Defaults to 1, so the actor starts at unchanged size.
        /// </summary>
        public float m_fScale = 1f;
        public Vector2 m_vecPosition = new Vector2(); 

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
