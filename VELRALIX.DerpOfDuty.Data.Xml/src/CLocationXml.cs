/*
 * One location on a map: its OID, name, position, a locked value and its stages. CLevelXml calls
 * Initialize on every location, but here it has an empty body.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CLocationXml
    {
        #region Fields (5)

        public int m_iOID;
        public int m_iLocked;
        public List<CStageXml> m_pCStageXmlList = new List<CStageXml>();
        public String m_sName = String.Empty;
        public Vector2 m_vecPosition;

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
