/*==========================================================
 * GamerServicesComponent
 *
 * @comment Stand-in for the XNA Gamer Services component, which
 *	MonoGame does not have. It only lets the game add it to
 *	Components; there are no services behind it.
 *==========================================================*/
namespace Microsoft.Xna.Framework.GamerServices
{
	public class GamerServicesComponent : GameComponent
	{
		public GamerServicesComponent(Game pGame)
			: base(pGame)
		{
		}
	}
}
