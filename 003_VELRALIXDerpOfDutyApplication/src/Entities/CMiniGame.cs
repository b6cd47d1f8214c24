using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Locator;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    /// <summary>
    /// Holds whether the mini-game succeeded; Reset currently clears nothing.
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
      
        public void Reset()
        {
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
