/*
 * One dialogue line: its OID and text, the OIDs used for fast-forward, the next line and the next
 * conversation, a voice-over file name and volume, three command lists and its answers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CLineXml
    {
        #region Fields

        public int m_iOID;
        public String m_sText;
        public int m_iFastForwardLineOID;
        public int m_iNextLineOID;
        public int m_iNextConversationOID;
        /// <summary>
        /// With Optional set to true, the XNA content serializer accepts XML that leaves out this
        /// element, and m_bSilent then stays false.
        /// </summary>
        [ContentSerializer( Optional = true)]
        public bool m_bSilent;

        /// <summary>
        /// Starts as an empty string, not null.
        /// </summary>
        public String m_sVoiceOverFileName = String.Empty;
        public int m_iVoiceOverVolume = 80;

        /// <summary>
        /// The line keeps three separate command lists, named pre, dialog and post, plus its
        /// answers.
        /// </summary>
        public List<CCommandXml> m_pCPreCommandXmlList = new List<CCommandXml>();
        public List<CCommandXml> m_pCDialogCommandXmlList = new List<CCommandXml>();
        public List<CCommandXml> m_pCPostCommandXmlList = new List<CCommandXml>();
        public List<CAnswerXml> m_pCAnswerXmlList = new List<CAnswerXml>(); 

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
