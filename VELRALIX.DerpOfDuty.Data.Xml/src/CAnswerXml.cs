/*
 * One answer in a conversation, holding its text, the OIDs of the next line and the next
 * conversation, and a list of commands.
 */
using System;
using System.Collections.Generic;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CAnswerXml
    {
        #region Fields

        public String m_sText;
        public int m_iNextLineOID;
        public int m_iNextConversationOID;
        public List<CCommandXml> m_pCCommandXmlList = new List<CCommandXml>(); 

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
            // Calls each command's Initialize in list order; an empty list does nothing, and a
            // null list would throw.
            foreach (CCommandXml pCCommandXml in m_pCCommandXmlList)
            {
                pCCommandXml.Initialize();
            }
        }

        #endregion Methods
    }
}
