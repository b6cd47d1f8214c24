/*
 * One stage: its actors, script commands, stage type, music name and volume, and flags for exiting
 * to the map, a locked exit and an entry sound.
 */
using System;
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CStageXml
    {
        #region Fields (10)

        public List<CActorXml> m_pCActorXmlList = new List<CActorXml>();
        public List<CCommandXml> m_pCScriptCommandList = new List<CCommandXml>();
        public StageTypeEnum m_pStageTypeEnum;
        public String m_sMusicName;
        /// <summary>
        /// The name starts as an empty string, while m_sMusicName stays null until it is set.
        /// </summary>
        public String m_sName = String.Empty;
        public int m_iOID;
        public int m_iMusicVolume;

        public bool m_bExitToMap;
        public bool m_bExitLocked;
        public bool m_bPlayEntrySound; 

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
