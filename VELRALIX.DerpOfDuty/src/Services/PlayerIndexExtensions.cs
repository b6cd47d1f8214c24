/*
 * Extension methods on PlayerIndex that look up the gamer signed in on that controller slot
 * through XNA's Gamer.SignedInGamers. When no gamer is signed in there, the checks return false
 * and the gamertag falls back to "Offline Player".
 */
#region Using Statements

using Microsoft.Xna.Framework;

#endregion Using Statements

namespace VELRALIX.DerpOfDuty.Services
{
    public static class PlayerIndexExtensions
    {
        /// <summary>
        /// True only for a signed-in gamer whose privileges allow purchasing content.
        /// </summary>
        public static bool CanBuyGame(this PlayerIndex player)
        {
            Microsoft.Xna.Framework.GamerServices.SignedInGamer pCSignedInGamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];
            if (pCSignedInGamer == null)
                return false;
            else
                return pCSignedInGamer.Privileges.AllowPurchaseContent;            
        }

        /// <summary>
        /// A gamer can be signed in to a local profile without being on Live, so a non-null gamer
        /// can still return false here.
        /// </summary>
        public static bool IsLoggedIntoLive(this PlayerIndex player)
        {
            Microsoft.Xna.Framework.GamerServices.SignedInGamer pCSignedInGamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];
            if (pCSignedInGamer == null)
                return false;
            else
                return pCSignedInGamer.IsSignedInToLive; // Live means internet connection
        }

        public static string Gamertag(this PlayerIndex player)
        {
            Microsoft.Xna.Framework.GamerServices.SignedInGamer signedIn = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];
            if (signedIn == null)
                return "Offline Player";
            else
                return signedIn.Gamertag;
        }
    }
}
