/*
 * Serialises a processed sheet into the XNB and names the runtime reader and type that load it
 * back. The write order must match CSpriteSheetReader's reads field for field, or every later
 * value is read from the wrong place.
 */
using System;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;

namespace VELRALIX.DerpOfDuty.Pipeline
{
	/*==========================================================
	 * CSpriteSheetWriter
	 * 
	 * @Comment: Writes what the game's CSpriteSheetReader reads: the texture, the region count,
	 *           then per region (file order) its name, x, y, width and height.
	 * ==========================================================*/
	[ContentTypeWriter]
	public class CSpriteSheetWriter : ContentTypeWriter<CSpriteSheetContent>
	{
		#region Methods
		protected override void Write(ContentWriter pContentWriter, CSpriteSheetContent pCSpriteSheetContent)
		{
			// Written as a nested object with the texture's own writer, and read back with
			// ReadObject<Texture2D>.
			pContentWriter.WriteObject(pCSpriteSheetContent.m_pTexture);
			pContentWriter.Write(pCSpriteSheetContent.m_pCSpriteSheetRegionList.Count);

			// The list is still in file order, so runtime index i is the i-th region line of the
			// .sheet.
			foreach (CSpriteSheetRegion pCSpriteSheetRegion in pCSpriteSheetContent.m_pCSpriteSheetRegionList)
			{
				pContentWriter.Write(pCSpriteSheetRegion.m_sName);
				pContentWriter.Write(pCSpriteSheetRegion.m_recBounds.X);
				pContentWriter.Write(pCSpriteSheetRegion.m_recBounds.Y);
				pContentWriter.Write(pCSpriteSheetRegion.m_recBounds.Width);
				pContentWriter.Write(pCSpriteSheetRegion.m_recBounds.Height);
			}
		}

		public override String GetRuntimeReader(TargetPlatform pTargetPlatform)
		{
			// These are assembly-qualified names, so renaming the runtime classes or their
			// assembly stops the XNB from loading.
			return "VELRALIX.DerpOfDuty.SpriteSheet.Runtime.CSpriteSheetReader, VELRALIX.DerpOfDuty";
		}

		public override String GetRuntimeType(TargetPlatform pTargetPlatform)
		{
			return "VELRALIX.DerpOfDuty.SpriteSheet.Runtime.CSpriteSheet, VELRALIX.DerpOfDuty";
		}
		#endregion
	}
}
