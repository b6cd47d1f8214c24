/*
 * Holds a map's name, file name and list of locations, and finds locations by OID. Next and
 * previous lookups treat OIDs as an ordering, so they work whatever order the list is in.
 */
using System.Collections.Generic;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CMap
    {
        public int m_iOID;
        public string m_sName;
        public string m_sFileName = string.Empty;

        private List<CLocation> m_pCLocationList = new List<CLocation>();

        public CMap()
        {
        }

        public void Initialize()
        {
        }

        public int OID
        {
            get { return m_iOID; }
            set { m_iOID = value; }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string FileName
        {
            get { return m_sFileName; }
            set { m_sFileName = value; }
        }

        public List<CLocation> LocationList
        {
            get { return m_pCLocationList; }
            set { m_pCLocationList = value; }
        }

        /// <summary>
        /// Returns the first location with this OID, or null if none matches.
        /// </summary>
        public CLocation FindLocationByOID(int iOID)
        {
            foreach (var pLocation in m_pCLocationList)
            {
                if (pLocation.OID == iOID)
                {
                    return pLocation;
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the smallest OID strictly above iOID. With OIDs {9, 2, 5}, the next after 5 is 9
        /// and the next after 9 is null. iOID does not have to exist in the list.
        /// </summary>
        public CLocation FindNextLocation(int iOID)
        {
            CLocation pCClosestLocation = null;

            foreach (CLocation pCLocation in m_pCLocationList)
            {
                if (pCLocation.OID > iOID)
                {
                    if (pCClosestLocation == null ||
                        pCLocation.OID < pCClosestLocation.OID)
                    {
                        pCClosestLocation = pCLocation;
                    }
                }
            }

            return pCClosestLocation;
        }

        /// <summary>
        /// Picks the largest OID strictly below iOID. With OIDs {9, 2, 5}, the previous before 5 is
        /// 2 and the previous before 2 is null.
        /// </summary>
        public CLocation FindPreviousLocation(int iOID)
        {
            CLocation pCClosestLocation = null;

            foreach (CLocation pCLocation in m_pCLocationList)
            {
                if (pCLocation.OID < iOID)
                {
                    if (pCClosestLocation == null ||
                        pCLocation.OID > pCClosestLocation.OID)
                    {
                        pCClosestLocation = pCLocation;
                    }
                }
            }

            return pCClosestLocation;
        }
    }
}
