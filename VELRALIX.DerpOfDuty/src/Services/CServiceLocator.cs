/*
 * Keeps one settings object and one player index in static fields; each Register overload
 * overwrites its value and the matching getter returns it, so registering must come first.
 */
using Microsoft.Xna.Framework;

using VELRALIX.DerpOfDuty.Application.Storage;

namespace VELRALIX.DerpOfDuty.Services
{
    public class CServiceLocator
    {
        #region Declarations

        /// <summary>
        /// Null until Register(CSettings) runs, so GetSettings returns null before then.
        /// </summary>
        private static CSettings m_pCSettings = null;

        /// <summary>
        /// Until it is registered, this reads as PlayerIndex.One, the enum's default value.
        /// </summary>
        private static PlayerIndex m_pPlayerIndex;

        #endregion

        #region Methods

        #region Set

        public static void Register(CSettings pCSettings)
        {
            CServiceLocator.m_pCSettings = pCSettings;
        }

        public static void Register(PlayerIndex pPlayerIndex)
        {
            CServiceLocator.m_pPlayerIndex = pPlayerIndex;
        }

        #endregion

        #region Get

        public static CSettings GetSettings()
        {
            return CServiceLocator.m_pCSettings;
        }

        public static PlayerIndex GetPlayerIndex()
        {
            return CServiceLocator.m_pPlayerIndex;
        }

        #endregion

        #endregion
    }
}
