using System;
using VELRALIX.DerpOfDuty.Enumerations;
using Microsoft.Xna.Framework;

namespace VELRALIX.DerpOfDuty.Application.Scripts
{
    /// <summary>
    /// Script command.
    /// </summary>
    public class CCommand
    {
        #region Properties

        /// <summary>
        /// Gets and sets Action.
        /// </summary>
        public ActionType Action
        {
            get { return m_enumAction; }
            set { m_enumAction = value; }
        }

        /// <summary>
        /// Gets and sets Param1.
        /// </summary>
        public string Param1
        {
            get { return m_sParam1; }
            set { m_sParam1 = value; }
        }

        /// <summary>
        /// Gets and sets Param2.
        /// </summary>
        public string Param2
        {
            get { return m_sParam2; }
            set { m_sParam2 = value; }
        }


        #endregion


        #region Variables

        /// <summary>
        /// Command delay time.
        /// </summary>
        private long m_lCommandDelay;

        /// <summary>
        /// Command post delay time in seconds.
        /// </summary>
        private long m_lCommandPostDelay;

        /// <summary>
        /// Stores elapsed time.
        /// </summary>
        private TimeSpan m_pElapsedTime = TimeSpan.Zero;

        /// <summary>
        /// Stores dead state.
        /// </summary>
        private bool m_bIsDead;

        /// <summary>
        /// Stores complete state.
        /// </summary>
        private bool m_bIsComplete;

        /// <summary>
        /// Stores action enumeration.
        /// </summary>
        private ActionType m_enumAction;

        /// <summary>
        /// First parameter.
        /// </summary>
        private string m_sParam1;

        /// <summary>
        /// Second parameter.
        /// </summary>
        private string m_sParam2;

        #endregion


        #region Constructors and Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public CCommand()
        {
        }

        #endregion


        #region Methods

        /// <summary>
        /// Initializes object.
        /// </summary>
        public void Initialize()
        {
            m_lCommandDelay = 0;
        }


        /// <summary>
        /// Clone.
        /// </summary>
        /// <returns>Copy of the command.</returns>
        public CCommand Clone()
        {
            // The clone copies only the action and the parameters; delay, elapsed time and the
            // dead and complete flags start fresh.
            return new CCommand() { Action = Action, Param1 = Param1, Param2 = Param2 };
        }


        /// <summary>
        /// Is ready.
        /// </summary>
        /// <param name="pGameTime">Game time.</param>
        /// <returns>True when the delay has elapsed.</returns>
        public bool IsReady(GameTime pGameTime)
        {
            if (!m_bIsDead)
            {
                // Elapsed time only builds up through this overload; the parameterless checks read
                // the total without adding to it.
                m_pElapsedTime += pGameTime.ElapsedGameTime;
                // This overload treats the delay as milliseconds, while IsReady() and
                // IsPostReady() treat theirs as seconds. For example, a value of 2 means 2 ms here
                // and 2 s there.
                if (m_pElapsedTime >= TimeSpan.FromMilliseconds(m_lCommandDelay))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Is post ready.
        /// </summary>
        /// <returns>True when the post delay has elapsed.</returns>
        public bool IsPostReady()
        {
            if (!m_bIsDead)
            {
                if (m_pElapsedTime >= TimeSpan.FromSeconds(m_lCommandPostDelay))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Is ready.
        /// </summary>
        /// <returns>True when the delay has elapsed.</returns>
        public bool IsReady()
        {
            if (!m_bIsDead)
            {
                if (m_pElapsedTime >= TimeSpan.FromSeconds(m_lCommandDelay))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Check complete status.
        /// </summary>
        /// <returns>Complete status.</returns>
        public bool IsComplete()
        {
            return m_bIsComplete;
        }


        /// <summary>
        /// Set complete status.
        /// </summary>
        /// <param name="bStatus">Status</param>
        public void SetComplete(bool bStatus)
        {
            m_bIsComplete = bStatus;
        }

        #endregion
    }
}
