using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.SpriteSheet.Runtime
{
	/// <summary>
	/// Reads a CSpriteSheet from its XNB: the texture as a nested object, an Int32 count, then
	/// per entry its name and the Int32 x, y, width and height of its rectangle.
	/// </summary>
	public class CSpriteSheetReader : ContentTypeReader<CSpriteSheet>
	{
		protected override CSpriteSheet Read(ContentReader pContentReader, CSpriteSheet pExistingInstance)
		{
			Texture2D pTexture = pContentReader.ReadObject<Texture2D>();

			int iCount = pContentReader.ReadInt32();
			String[] sKeyArray = new String[iCount];
			Rectangle[] recSourceArray = new Rectangle[iCount];

			for (int i = 0; i < iCount; i++)
			{
				sKeyArray[i] = pContentReader.ReadString();
				// Arguments are read left to right: x, y, width, height.
				recSourceArray[i] = new Rectangle(pContentReader.ReadInt32(), pContentReader.ReadInt32(), pContentReader.ReadInt32(), pContentReader.ReadInt32());
			}

			return new CSpriteSheet(pTexture, sKeyArray, recSourceArray);
		}
	}
}
