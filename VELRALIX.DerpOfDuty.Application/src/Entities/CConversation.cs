/*
 * Models one conversation as a list of lines with a cursor on the current line, plus flags, a
 * stage type, two actor references and a nesting lock counter. Initialize or Reset puts the cursor
 * on the first line, and each NextLine overload then moves it by looking up a line OID that the
 * current line stores. QueueNextLine and QueueNextConversation change the current line's stored
 * targets before the next move. Clone builds a new conversation with its own list of cloned lines,
 * and the clone's cursor stays unset until Initialize is called on it.
 */
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CConversation
    {
        private int                         m_iOID;
        private string                      m_sText;
        private bool                        m_bAutoStartEnabled;
        private bool                        m_bOnClickEnabled;
        private bool                        m_bAutoExitEnabled;
        private bool                        m_bLeaveConversationEnabled;
        private bool                        m_bUseItemEnabled;
        /// <summary>
        /// Nesting counter used by Lock, Unlock and IsLocked; any value above zero counts as
        /// locked.
        /// </summary>
        public int                          m_iLock;
		private StageTypeEnum?              m_pStageTypeEnum = null;

		// Actors.

        private CActor                      m_pCActor;
        private CActor                      m_pCItemActor;

        // Lines.

        private List<CLine>                 m_pCLineList = new List<CLine>();
        /// <summary>
        /// Cursor into m_pCLineList; it is null until Initialize or Reset runs, and it becomes null
        /// whenever a move targets an OID that no line has.
        /// </summary>
        private CLine                       m_pCCurrentLine;

        private bool                        m_bExcludeWordCount;
        private bool                        m_bIsDisabled;

        public CConversation()
        {
        }

        /// <summary>
        /// Does nothing on a null or empty list, so the cursor then stays as it was.
        /// </summary>
        public void Initialize()
        {
            if (m_pCLineList != null && m_pCLineList.Count > 0)
            {
                m_pCCurrentLine = m_pCLineList[0];
            }
        }

        /// <summary>
        /// The clone's current line is not copied, so callers must call Initialize on it before any
        /// NextLine or Queue call.
        /// </summary>
        public CConversation Clone()
        {
            var pCConversation = new CConversation();
            
            // Populate properties.

            pCConversation.OID                                  = this.OID;
            pCConversation.Text                                 = this.Text;
            pCConversation.AutoExitEnabled                      = this.AutoExitEnabled;
            pCConversation.OnClickEnabled                       = this.OnClickEnabled;
            pCConversation.AutoStartEnabled                     = this.AutoStartEnabled;
            pCConversation.LeaveConversationEnabled             = this.LeaveConversationEnabled;
            pCConversation.UseItemEnabled                       = this.UseItemEnabled;
            pCConversation.SetLock(this.GetLock());
            pCConversation.StageType                            = this.StageType;
            pCConversation.Actor                                = this.Actor;
            pCConversation.ItemActor                            = this.ItemActor;

            // Clone line list.

            pCConversation.LineList                             = new List<CLine>();

            foreach (var pCLine in this.LineList)
            {
                pCConversation.LineList.Add(pCLine.Clone());
            }
            
            // Populate Properties.

            pCConversation.ExcludeWordCount                     = this.ExcludeWordCount;
            pCConversation.IsDisabled                           = this.IsDisabled;

            return pCConversation;
        }

        /// <summary>
        /// Counts rather than toggles: after Lock, Lock and Unlock the counter is 1 and the
        /// conversation is still locked.
        /// </summary>
        public bool IsLocked()
        {
            if (m_iLock > 0)
            {
                return true;
            }

            return false;
        }

        public void Lock()
        {
            ++m_iLock;
        }

        public void Unlock()
        {
            --m_iLock;
        }

        public int GetLock()
        {
            return m_iLock;
        }

        public void SetLock(int iLock)
        {
            m_iLock = iLock;
        }


        /// <summary>
        /// Linear scan that returns the first line with a matching OID, or null if there is none.
        /// </summary>
        public CLine GetLineByOid(int iOID)
        {
            CLine pCLineFound = null;
            
            foreach(CLine pCLine in m_pCLineList)
            {
                if (pCLine.OID == iOID)
                {
                    pCLineFound = pCLine;
                    break;
                }
            }

            return pCLineFound;
        }

        public CLine GetCurrentLine()
        {
            return m_pCCurrentLine;
        }

        /// <summary>
        /// Unlike Initialize, this indexes without a check, so an empty list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Reset()
        {
            m_pCCurrentLine = m_pCLineList[0];
        }

        /// <summary>
        /// The answer number is 1-based: iAnswer 1 reads AnswerList[0], and that answer's
        /// NextLineOID becomes the new current line.
        /// </summary>
        public void NextLine(int iAnswer)
        {
            m_pCCurrentLine = GetLineByOid(GetCurrentLine().AnswerList[iAnswer - 1].NextLineOID);
        }

        public void NextLine()
        {
            // The override is one-shot. The flag is cleared before the cursor moves, so
            // GetCurrentLine still returns the same line when its override target is read. The
            // next NextLine call on that line then follows NextLineOID again.
            if (GetCurrentLine().CommandOverride == true)
            {
                GetCurrentLine().CommandOverride = false;
                m_pCCurrentLine = GetLineByOid(GetCurrentLine().CommandOverrideNextLineOID);
            }
            else
            {
                m_pCCurrentLine = GetLineByOid(GetCurrentLine().NextLineOID);
            }
        }

        /// <summary>
        /// Writes onto the current line object itself, so the change persists for later visits to
        /// that line and for any other holder of the same CLine.
        /// </summary>
        public void QueueNextLine(int iNextLine)
        {
            GetCurrentLine().NextLineOID = iNextLine;
        }

        public void QueueNextConversation(int iNextConversation)
        {
            GetCurrentLine().NextConversationOID = iNextConversation;
        }

        #region  Setter/Getter

        public int OID
        {
            get { return m_iOID; }
            set { m_iOID = value; }
        }

        public string Text
        {
            get { return m_sText; }
            set { m_sText = value; }
        }

        public bool AutoStartEnabled
        {
            get { return m_bAutoStartEnabled; }
            set { m_bAutoStartEnabled = value; }
        }

        public bool OnClickEnabled
        {
            get { return m_bOnClickEnabled; }
            set { m_bOnClickEnabled = value; }
        }

            public bool AutoExitEnabled
        {
            get { return m_bAutoExitEnabled; }
            set { m_bAutoExitEnabled = value; }
        }

            public bool LeaveConversationEnabled
        {
            get { return m_bLeaveConversationEnabled; }
            set { m_bLeaveConversationEnabled = value; }
        }

        public bool UseItemEnabled
        {
            get { return m_bUseItemEnabled; }
            set { m_bUseItemEnabled = value; }
        }

		public StageTypeEnum? StageType
		{
			get { return m_pStageTypeEnum; }
			set { m_pStageTypeEnum = value; }
		}

        public CActor Actor
        {
            get { return m_pCActor; }
            set { m_pCActor = value; }
        }

        public CActor ItemActor
        {
            get { return m_pCItemActor; }
            set { m_pCItemActor = value; }
        }

        public List<CLine> LineList
        {
            get { return m_pCLineList; }
            set { m_pCLineList = value; }
        }
        
        public bool ExcludeWordCount
        {
            get { return m_bExcludeWordCount; }
            set { m_bExcludeWordCount = value; }
        }

        public bool IsDisabled
        {
            get { return m_bIsDisabled; }
            set { m_bIsDisabled = value; }
        }

        #endregion
    }
}
