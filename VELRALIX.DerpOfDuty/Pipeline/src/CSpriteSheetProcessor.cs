using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace VELRALIX.DerpOfDuty.Pipeline
{
	/*==========================================================
	 * CSpriteSheetProcessor
	 * 
	 * @Comment: Packs the regions into shelves (tallest first, in rows up to 2048 wide) and fills
	 *           each with its colour, premultiplied as SpriteBatch expects. The region order of
	 *           the file is kept for the writer.
	 * ==========================================================*/
	[ContentProcessor(DisplayName = "Sprite Sheet Processor - VELRALIX")]
	public class CSpriteSheetProcessor : ContentProcessor<List<CSpriteSheetRegion>, CSpriteSheetContent>
	{
		#region Constants
		/// <summary>
		/// The Reach profile's largest texture side.
		/// </summary>
		private const int c_iMaxSize = 2048;
		/// <summary>
		/// Transparent gap between regions so filtering does not bleed one colour into another.
		/// </summary>
		private const int c_iPadding = 2;
		#endregion

		#region Methods
		public override CSpriteSheetContent Process(List<CSpriteSheetRegion> pCSpriteSheetRegionList, ContentProcessorContext pContext)
		{
			int iX = 0;
			int iY = 0;
			int iShelfHeight = 0;
			int iWidth = 1;

			foreach (CSpriteSheetRegion pCSpriteSheetRegion in pCSpriteSheetRegionList.OrderByDescending(p => p.m_recBounds.Height))
			{
				if (iX > 0 && iX + pCSpriteSheetRegion.m_recBounds.Width > c_iMaxSize)
				{
					iX = 0;
					iY += iShelfHeight + c_iPadding;
					iShelfHeight = 0;
				}

				pCSpriteSheetRegion.m_recBounds.X = iX;
				pCSpriteSheetRegion.m_recBounds.Y = iY;
				iX += pCSpriteSheetRegion.m_recBounds.Width + c_iPadding;
				iShelfHeight = Math.Max(iShelfHeight, pCSpriteSheetRegion.m_recBounds.Height);
				iWidth = Math.Max(iWidth, pCSpriteSheetRegion.m_recBounds.Right);
			}

			int iHeight = Math.Max(1, iY + iShelfHeight);

			if (iWidth > c_iMaxSize || iHeight > c_iMaxSize)
			{
				throw new InvalidContentException("The regions do not fit in " + c_iMaxSize + "x" + c_iMaxSize + ".");
			}

			PixelBitmapContent<Color> pBitmap = new PixelBitmapContent<Color>(iWidth, iHeight);

			foreach (CSpriteSheetRegion pCSpriteSheetRegion in pCSpriteSheetRegionList)
			{
				Rectangle recBounds = pCSpriteSheetRegion.m_recBounds;

				for (int y = recBounds.Top; y < recBounds.Bottom; y++)
				{
					for (int x = recBounds.Left; x < recBounds.Right; x++)
					{
						pBitmap.SetPixel(x, y, pCSpriteSheetRegion.m_pColor);
					}
				}
			}

			CSpriteSheetContent pCSpriteSheetContent = new CSpriteSheetContent();
			pCSpriteSheetContent.m_pTexture = new Texture2DContent();
			pCSpriteSheetContent.m_pTexture.Mipmaps.Add(pBitmap);
			pCSpriteSheetContent.m_pCSpriteSheetRegionList = pCSpriteSheetRegionList;

			return pCSpriteSheetContent;
		}
		#endregion
	}
}
