/*
 * One map: its OID, name and file name, its locations, and the connections between them as OID
 * pairs.
 */
using System;
using System.Collections.Generic;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CMapXml
    {
        #region Fields (5)

        public int m_iOID;
        public String m_sName;
        public String m_sFileName = String.Empty;
        public List<CLocationXml> m_pCLocationXmlList = new List<CLocationXml>();
        public List<CConnectionXml> m_pCConnectionXmlList = new List<CConnectionXml>();

        #endregion Fields

        #region Methods (3)

        // Public Methods (3) 

        public void Initialize()
        {
        }

        /// <summary>
        /// Both getters return the stored list objects themselves, not copies, so changes made
        /// through them change this map.
        /// </summary>
        public List<CLocationXml> GetLocationList()
        {
            return m_pCLocationXmlList;
        }

        public List<CConnectionXml> GetConnectionList()
        {
            return m_pCConnectionXmlList;
        }

        
        #endregion Methods
    }
}
