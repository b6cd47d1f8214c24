/*
 * Represents one line of dialogue: its text, voice-over file and volume, the OIDs of what can
 * follow it, and three command lists plus a list of answers. The follow-on fields hold OIDs rather
 * than references to other CLine objects. Clone produces a copy whose lists are new and whose
 * commands and answers are each cloned, so a copy's lists can be changed without touching this
 * line's lists.
 */
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.Application.Scripts;


namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CLine
    {
       // Attributes
        int m_iOID;
        string m_sText;
        string m_sVoiceOverFileName;
        /// <summary>
        /// Defaults to 80 when a line never sets a volume; Clone copies the current value.
        /// </summary>
        int m_iVoiceOverVolume = 80;
        /// <summary>
        /// Public field that is also exposed through Silent; both read and write the same value.
        /// </summary>
        public bool m_bSilent;

        int m_iFastForwardLineOID;
        int m_iNextLineOID;
        int m_iCommandOverrideNextLineOID;
        int m_iNextConversationOID;

        bool m_bCommandOverride;

        /// <summary>
        /// Unlike the three command lists this starts null, so AnswerList must be assigned before
        /// Clone is called, because Clone enumerates it.
        /// </summary>
        List<CAnswer> m_pCAnswerList;

        List<CCommand> m_pCPreCommandList = new List<CCommand>();
        List<CCommand> m_pCDialogCommandList = new List<CCommand>();
        List<CCommand> m_pCPostCommandList = new List<CCommand>();

        public CLine() 
	    {
	    }

	    public void Initialize() 
	    {
	    }

        /// <summary>
        /// Scalar fields and flags are copied one by one; each of the four lists is rebuilt as a
        /// fresh List filled with per-element Clone results, so adding to or removing from the
        /// copy's lists leaves this line's lists unchanged.
        /// </summary>
        public CLine Clone()
        {
            CLine pCLine = new CLine();
            pCLine.OID = this.OID;
            pCLine.Text = this.Text;
            pCLine.VoiceOverFileName = this.VoiceOverFileName;
            pCLine.VoiceOverVolume = this.VoiceOverVolume;

            pCLine.FastForwardLineOID = this.FastForwardLineOID;
            pCLine.NextLineOID = this.NextLineOID;
            pCLine.CommandOverrideNextLineOID = this.CommandOverrideNextLineOID;
            pCLine.NextConversationOID = this.NextConversationOID;

            pCLine.CommandOverride = this.CommandOverride;
            pCLine.Silent = this.Silent;

            pCLine.PreCommandList = new List<CCommand>();
            foreach (CCommand pCCommand in this.m_pCPreCommandList)
            {
                pCLine.PreCommandList.Add(pCCommand.Clone());
            }
            pCLine.DialogCommandList = new List<CCommand>();
            foreach (CCommand pCCommand in this.m_pCDialogCommandList)
            {
                pCLine.DialogCommandList.Add(pCCommand.Clone());
            }
            pCLine.PostCommandList = new List<CCommand>();
            foreach (CCommand pCCommand in this.m_pCPostCommandList)
            {
                pCLine.PostCommandList.Add(pCCommand.Clone());
            }


            pCLine.AnswerList = new List<CAnswer>();
            foreach (CAnswer pCAnswer in this.m_pCAnswerList)
            {
                pCLine.AnswerList.Add(pCAnswer.Clone());
            }
            return pCLine;
        }

        #region properties
        public int OID
        {
            set { m_iOID = value; }
            get { return m_iOID; }
        }
        public string Text
        {
            set { m_sText = value; }
            get { return m_sText; }
        }
        public string VoiceOverFileName
        {
            set { m_sVoiceOverFileName = value; }
            get { return m_sVoiceOverFileName; }
        }
        public int VoiceOverVolume
        {
            set { m_iVoiceOverVolume = value; }
            get { return m_iVoiceOverVolume; }
        }
        public int FastForwardLineOID
        {
            set { m_iFastForwardLineOID = value; }
            get { return m_iFastForwardLineOID; }
        }
        public int NextLineOID
        {
            set { m_iNextLineOID = value; }
            get { return m_iNextLineOID; }
        }
        public int CommandOverrideNextLineOID
        {
            set { m_iCommandOverrideNextLineOID = value; }
            get { return m_iCommandOverrideNextLineOID; }
        }

        public int NextConversationOID
        {
            set { m_iNextConversationOID = value; }
            get { return m_iNextConversationOID; }
        }
        public bool CommandOverride
        {
            set { m_bCommandOverride = value; }
            get { return m_bCommandOverride; }
        }
        public bool Silent
        {
            set { m_bSilent = value; }
            get { return m_bSilent; }
        }
        public List<CCommand> PreCommandList
        {
            set { m_pCPreCommandList = value; }
            get { return m_pCPreCommandList; }
        }
        public List<CCommand> DialogCommandList
        {
            set { m_pCDialogCommandList = value; }
            get { return m_pCDialogCommandList; }
        }
        public List<CCommand> PostCommandList
        {
            set { m_pCPostCommandList = value; }
            get { return m_pCPostCommandList; }
        }
        public List<CAnswer> AnswerList
        {
            set { m_pCAnswerList = value; }
            get { return m_pCAnswerList; }
        }
        #endregion
    }
}
