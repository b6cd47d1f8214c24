/*==========================================================
 * Guide
 *
 * @comment Stand-in for the Xbox Live Guide of XNA Gamer Services,
 *	which MonoGame does not have. There is no marketplace and no
 *	licence here, so the game always runs as an unpaid trial:
 *	IsTrialMode is true, and only a test's own call (through
 *	InternalsVisibleTo) can set it false. Nothing the game does can
 *	end the trial.
 *==========================================================*/
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("VELRALIX.DerpOfDuty.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
	public static class Guide
	{
		/// <summary>
		/// Kept for the caller that sets it at startup; the game is a trial either way.
		/// </summary>
		public static bool SimulateTrialMode { get; set; }

		/// <summary>
		/// Always true: no licence can be bought or found here.
		/// </summary>
		public static bool IsTrialMode { get; internal set; } = true;

		/// <summary>
		/// There is no marketplace, so this opens nothing and changes nothing.
		/// </summary>
		public static void ShowMarketplace(PlayerIndex pPlayerIndex)
		{
		}
	}
}
