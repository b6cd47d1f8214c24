/*
 * Names the nine GUI fonts by typeface, weight and point size; CPelriLinMenuScreen passes
 * MoireExtraBold24SpriteFont to the font factory.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.Views.Factory
{
	#region GuiFonts
	public enum GuiFonts
	{
		MoireExtraBold18SpriteFont,
		MoireExtraBold24SpriteFont,
		Moire24SpriteFont,
		Moire26SpriteFont,
		MoireExtraBold30SpriteFont,
		MoireExtraBold36SpriteFont,
		MoireExtraBold42SpriteFont,
		MoireExtraBold48SpriteFont,
		Cantarell24Regular,
	}
	#endregion
}
