using System;
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.Pipeline
{
	/*==========================================================
	 * CPlaceholderEffectImporter
	 * 
	 * @Comment: MGCB cannot compile an .fx on Linux (its effect compiler needs Wine), so an effect
	 *           the game loads but never applies is built from MonoGame's own compiled OpenGL sprite
	 *           effect instead; the source file's text is not read. Build it with the
	 *           PassThroughProcessor: MonoGame's writer then emits what EffectReader reads.
	 * ==========================================================*/
	[ContentImporter(".fxplaceholder", DisplayName = "Placeholder Effect Importer - VELRALIX", DefaultProcessor = "PassThroughProcessor")]
	public class CPlaceholderEffectImporter : ContentImporter<CompiledEffectContent>
	{
		#region Constants
		private const String c_sSpriteEffectResource = "Microsoft.Xna.Framework.Platform.Graphics.Effect.Resources.SpriteEffect.ogl.mgfxo";
		#endregion

		#region Methods
		public override CompiledEffectContent Import(String sFilename, ContentImporterContext pContext)
		{
			using (Stream pStream = typeof(Effect).Assembly.GetManifestResourceStream(c_sSpriteEffectResource))
			using (MemoryStream pMemoryStream = new MemoryStream())
			{
				pStream.CopyTo(pMemoryStream);
				return new CompiledEffectContent(pMemoryStream.ToArray());
			}
		}
		#endregion
	}
}
