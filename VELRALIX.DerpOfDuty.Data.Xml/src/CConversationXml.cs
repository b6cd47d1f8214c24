/*
 * One conversation: its OID, its text, an ordered list of lines, and flags for auto start,
 * on-click, auto exit, leaving, using items, word count and disabling.
 */
using System;
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CConversationXml     
    {
        #region Fields

        public int m_iOID;                
        public String m_sText;
        public List<CLineXml> m_pCLineXmlList = new List<CLineXml>();
        public bool m_bAutoStartEnabled;
        public bool m_bOnClickEnabled;
        public bool m_bAutoExitEnabled;
        public bool m_bLeaveConversationEnabled;
        public bool m_bUseItemEnabled;
        /// <summary>
        /// These nullable links to a stage type, an actor and an item actor stay null unless a
        /// value is set.
        /// </summary>
        public StageTypeEnum? m_pStageTypeEnum = null;
        public int? m_iActorOID = null;
        public int m_iLock;
        public bool m_bExcludeWordCount;
        public bool m_bIsDisabled;
        public int? m_iItemActorOID = null; 

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
