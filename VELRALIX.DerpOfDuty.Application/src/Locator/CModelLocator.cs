/*
 * Static registry holding at most one current level and one current mini game. Register replaces
 * any earlier instance. The getters return null before Register and after the matching Unregister
 * call, so callers must expect null.
 */
using VELRALIX.DerpOfDuty.Application.Containers;
using VELRALIX.DerpOfDuty.Application.Entities;

namespace VELRALIX.DerpOfDuty.Application.Locator
{
    public class CModelLocator
    {
        static private CLevel       m_pCLevel;
        static private CMiniGame    m_pCMiniGame;

        static public void Register(CLevel pCLevel)
        {
            m_pCLevel = pCLevel;
        }

        static public CLevel GetLevel()
        {
            return m_pCLevel;
        }

        static public void UnregisterLevel()
        {
            m_pCLevel = null;
        }

        static public void Register(CMiniGame pCMiniGame)
        {
            m_pCMiniGame = pCMiniGame;
        }

        static public CMiniGame GetMiniGame()
        {
            return m_pCMiniGame;
        }

        static public void UnregisterMiniGame()
        {
            m_pCMiniGame = null;
        }
    }
}
