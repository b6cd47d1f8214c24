/*
 * Provides shared, static BlendState objects named after image-editor layer modes, to be passed to
 * a SpriteBatch or graphics device when drawing. Each one sets blend factors and a function for
 * color. Multiply, Darken, Lighten and LinearDodge also set alpha factors, and the other two leave
 * alpha at the BlendState defaults.
 */
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.Views.Factory
{
	/// <summary>
	/// Multiply computes src × dest + dest × (1 - srcAlpha). Screen computes src × (1 - dest) +
	/// dest. Darken and Lighten take the per-channel Min or Max. LinearDodge adds src + dest.
	/// LinearBurn computes dest × (1 - srcAlpha) - src.
	/// </summary>
	public static class CPhotoShopBlendState
	{
		/// <summary>
		/// Multiply
		/// </summary>
		public static BlendState Multiply = new BlendState()
		{
			ColorSourceBlend = Blend.DestinationColor,
			ColorDestinationBlend = Blend.InverseSourceAlpha,
			ColorBlendFunction = BlendFunction.Add,

			AlphaSourceBlend = Blend.SourceAlpha,
			AlphaDestinationBlend = Blend.InverseSourceAlpha
		};

		/// <summary>
		/// Screen
		/// </summary>
		public static BlendState Screen = new BlendState()
		{
			ColorSourceBlend = Blend.InverseDestinationColor,
			ColorDestinationBlend = Blend.One,
			ColorBlendFunction = BlendFunction.Add,
		};

		/// <summary>
		/// Darken
		/// </summary>
		public static BlendState Darken = new BlendState()
		{
			ColorSourceBlend = Blend.One,
			ColorDestinationBlend = Blend.InverseSourceAlpha,
			ColorBlendFunction = BlendFunction.Min,

			AlphaSourceBlend = Blend.SourceAlpha,
			AlphaDestinationBlend = Blend.InverseSourceAlpha
		};

		/// <summary>
		/// Lighten
		/// </summary>
		public static BlendState Lighten = new BlendState()
		{
			ColorSourceBlend = Blend.One,
			ColorDestinationBlend = Blend.InverseSourceAlpha,
			ColorBlendFunction = BlendFunction.Max,

			AlphaSourceBlend = Blend.SourceAlpha,
			AlphaDestinationBlend = Blend.InverseSourceAlpha
		};

		/// <summary>
		/// Linear Dodge
		/// </summary>
		public static BlendState LinearDodge = new BlendState()
		{
			ColorSourceBlend = Blend.One,
			ColorDestinationBlend = Blend.One,
			ColorBlendFunction = BlendFunction.Add,

			AlphaSourceBlend = Blend.SourceAlpha,
			AlphaDestinationBlend = Blend.InverseSourceAlpha
		};

		/// <summary>
		/// Linear Burn
		/// </summary>
		public static BlendState LinearBurn = new BlendState()
		{
			ColorSourceBlend = Blend.One,
			ColorDestinationBlend = Blend.InverseSourceAlpha,
			ColorBlendFunction = BlendFunction.ReverseSubtract
		};
	}
}
