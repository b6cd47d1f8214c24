/*
 * Holds one reply option in a conversation: its text, a list of script commands, the OIDs of the
 * line and conversation it leads to, and a completion flag. Clone returns a copy whose command
 * list holds a clone of each command.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using VELRALIX.DerpOfDuty.Application.Scripts;
using VELRALIX.DerpOfDuty.Data.Xml;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CAnswer
    {
        #region Variables
        private List<CCommand> m_pCCommandList = new List<CCommand>();
        private string m_sText;
        /// <summary>
        /// Both next OIDs default to 0 when they are not set.
        /// </summary>
        private int m_iNextLineOID = 0;
        private int m_iNextConversationOID = 0;
        private bool m_bIsComplete = false;
        #endregion Variables

        #region Constructors
        // Constructor for constructing a CAnswer entity.
        public CAnswer()
        {}
        #endregion Constructors

        #region Properties
        public string Text
        {
            get { return m_sText; }
            set { m_sText = value; }
        }
        public int NextLineOID
        {
            get { return m_iNextLineOID; }
            set { m_iNextLineOID = value; }
        }
        public int NextConversationOID
        {
            get { return m_iNextConversationOID; }
            set { m_iNextConversationOID = value; }
        }
        public List<CCommand> CommandList
        {
            get { return m_pCCommandList; }
            set { m_pCCommandList = value; }
        }
        #endregion Properties

        #region Public Methods
        // This method initializes the object.
        public void Initialize()
        {}

        // This method creates and copies the answer by cloning it
        public CAnswer Clone()
        {
            // Text and the two OIDs are copied, and a new list receives a CCommand.Clone of each
            // command, so the copy's commands can change independently. The completion flag is not
            // copied, so the clone starts incomplete.
            CAnswer pCAnswer = new CAnswer();
            pCAnswer.Text = Text;
            pCAnswer.NextLineOID = this.NextLineOID;
            pCAnswer.NextConversationOID = this.NextConversationOID;
            pCAnswer.CommandList = new List<CCommand>();
            foreach (CCommand pCCommand in m_pCCommandList)
            {
                pCAnswer.CommandList.Add(pCCommand.Clone());
            }
            return pCAnswer;
        }
        // This method returns whether something is complete or not.
        public bool IsComplete()
        {
            return m_bIsComplete;
        }
        // This method sets the complete status of the script container.
        public void SetComplete(bool bStatus)
        {
            // The flag is only stored here, and Clone does not carry it over.
            m_bIsComplete = bStatus;
        }
        #endregion Public Methods
    }
}
