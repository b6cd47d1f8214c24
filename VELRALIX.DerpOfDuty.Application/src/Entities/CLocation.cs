using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    /// <summary>
    /// A place on a map: the runtime twin of CLocationXml. It holds its stages and the locations
    /// it connects to; ActiveStage is the 1-based number of the stage that JUMP_TO_STAGE opened.
    /// </summary>
    public class CLocation
    {
        int m_iOID;
        string m_sName;
        Vector2 m_vecPosition;
        int m_iLocked;
        int m_iActiveStage;

        List<CStage> m_pCStageList = new List<CStage>();
        List<CLocation> m_pCConnectedLocationList = new List<CLocation>();

        public CLocation()
        {
        }

        /// <summary>
        /// Passes the initialization on to the stages of this location.
        /// </summary>
        public void Initialize()
        {
            foreach (CStage pCStage in m_pCStageList)
            {
                pCStage.Initialize();
            }
        }

        /// <summary>
        /// The stage that ActiveStage numbers from 1; while ActiveStage is 0 (or past the list)
        /// there is no active stage and null is returned.
        /// </summary>
        public CStage GetActiveStage()
        {
            if (m_iActiveStage < 1 || m_iActiveStage > m_pCStageList.Count)
            {
                return null;
            }
            return m_pCStageList[m_iActiveStage - 1];
        }

        #region properties
        public int OID
        {
            set { m_iOID = value; }
            get { return m_iOID; }
        }
        public string Name
        {
            set { m_sName = value; }
            get { return m_sName; }
        }
        public Vector2 Position
        {
            set { m_vecPosition = value; }
            get { return m_vecPosition; }
        }
        /// <summary>
        /// A counter: each LOCK_LOCATION adds one and each UNLOCK_LOCATION takes one away.
        /// </summary>
        public int Locked
        {
            set { m_iLocked = value; }
            get { return m_iLocked; }
        }
        public int ActiveStage
        {
            set { m_iActiveStage = value; }
            get { return m_iActiveStage; }
        }
        public List<CStage> StageList
        {
            get { return m_pCStageList; }
        }
        public List<CLocation> ConnectedLocationList
        {
            get { return m_pCConnectedLocationList; }
        }
        #endregion
    }
}
