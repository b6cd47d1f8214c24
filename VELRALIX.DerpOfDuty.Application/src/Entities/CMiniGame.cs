/*
 * Keeps one pass or fail result for a mini-game; Initialize and Reset both set it to false, and
 * callers record the outcome through IsSuccess.
 */
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Locator;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    /// <summary>
    /// Holds whether the mini-game succeeded; Reset clears the last result.
    /// </summary>
    public class CMiniGame
    {
        bool m_bIsSuccess;

        public CMiniGame()
        {
        }

        public void Initialize()
        {
            CLevel pCLevel = CModelLocator.GetLevel();
            Reset();
        }
      
        /// <summary>
        /// Clears the flag; no other state is kept.
        /// </summary>
        public void Reset()
        {
            m_bIsSuccess = false;
        }

        #region properties
        public bool IsSuccess
        {
            set { m_bIsSuccess = value; }
            get { return m_bIsSuccess; }
        }
        #endregion
    }
}
