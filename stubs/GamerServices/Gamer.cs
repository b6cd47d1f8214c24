/*==========================================================
 * Gamer
 *
 * @comment Stand-in for the XNA Gamer Services profile types, which
 *	MonoGame does not have. There is no Xbox Live here, so nobody is
 *	ever signed in: every pad's SignedInGamer is null.
 *==========================================================*/
namespace Microsoft.Xna.Framework.GamerServices
{
	public abstract class Gamer
	{
		private static readonly SignedInGamerCollection s_pSignedInGamers = new SignedInGamerCollection();

		internal Gamer()
		{
		}

		/// <summary>
		/// The profiles signed in on each pad; always empty here.
		/// </summary>
		public static SignedInGamerCollection SignedInGamers
		{
			get { return s_pSignedInGamers; }
		}

		public string Gamertag { get; }
	}

	public class SignedInGamer : Gamer
	{
		internal SignedInGamer()
		{
		}

		public GamerPrivileges Privileges { get; }

		public bool IsSignedInToLive { get; }
	}

	public class SignedInGamerCollection
	{
		internal SignedInGamerCollection()
		{
		}

		/// <summary>
		/// Null for every pad: no profile is signed in.
		/// </summary>
		public SignedInGamer this[PlayerIndex pPlayerIndex]
		{
			get { return null; }
		}
	}

	public class GamerPrivileges
	{
		internal GamerPrivileges()
		{
		}

		public bool AllowPurchaseContent { get; }
	}
}
