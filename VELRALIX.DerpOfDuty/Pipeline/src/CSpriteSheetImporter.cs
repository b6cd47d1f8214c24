/*
 * Turns a .sheet text file into a list of regions, one for each accepted line, in file order, each
 * with its name, its size and its colour. Positions are left at 0,0 for CSpriteSheetProcessor to
 * fill in when it packs the texture. Any malformed line stops the import with an exception that
 * names its line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace VELRALIX.DerpOfDuty.Pipeline
{
	/*==========================================================
	 * CSpriteSheetImporter
	 * 
	 * @Comment: Reads a .sheet file: one region a line, "name;width;height;RRGGBBAA",
	 *           blank lines and lines starting with '#' skipped.
	 * ==========================================================*/
	[ContentImporter(".sheet", DisplayName = "Sprite Sheet Importer - VELRALIX", DefaultProcessor = "CSpriteSheetProcessor")]
	public class CSpriteSheetImporter : ContentImporter<List<CSpriteSheetRegion>>
	{
		#region Methods
		public override List<CSpriteSheetRegion> Import(String sFilename, ContentImporterContext pContext)
		{
			List<CSpriteSheetRegion> pCSpriteSheetRegionList = new List<CSpriteSheetRegion>();
			String[] sLineList = File.ReadAllLines(sFilename);

			for (int i = 0; i < sLineList.Length; i++)
			{
				String sLine = sLineList[i].Trim();

				// Checked after Trim, so a line of spaces or an indented '#' is skipped too.
				if (sLine.Length == 0 || sLine.StartsWith("#"))
				{
					continue;
				}

				String[] sFieldList = sLine.Split(';');
				int iWidth = 0;
				int iHeight = 0;
				uint uiColor = 0;

				// A 0x0 region would make the inventory's icon scale divide by zero, and the
				// runtime sheet keys regions by name, so both are refused here.
				if (sFieldList.Length != 4
					|| !int.TryParse(sFieldList[1], out iWidth) || iWidth < 1
					|| !int.TryParse(sFieldList[2], out iHeight) || iHeight < 1
					|| sFieldList[3].Trim().Length != 8
					|| !uint.TryParse(sFieldList[3].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uiColor)
					|| pCSpriteSheetRegionList.Exists(p => p.m_sName == sFieldList[0].Trim()))
				{
					// i counts from 0, so i + 1 is the line number a text editor shows.
					throw new InvalidContentException("Expected a new name, then width;height above 0 and an RRGGBBAA colour: " + sLine,
						new ContentIdentity(sFilename, null, (i + 1).ToString()));
				}

				CSpriteSheetRegion pCSpriteSheetRegion = new CSpriteSheetRegion();
				pCSpriteSheetRegion.m_sName = sFieldList[0].Trim();
				// X and Y stay 0 until the processor packs the regions.
				pCSpriteSheetRegion.m_recBounds = new Rectangle(0, 0, iWidth, iHeight);
				// Bytes are taken from the top: FF800040 gives R 255, G 128, B 0 and A 64, and
				// FromNonPremultiplied then scales the colour by that alpha.
				pCSpriteSheetRegion.m_pColor = Color.FromNonPremultiplied((int)(uiColor >> 24), (int)(uiColor >> 16) & 255,
					(int)(uiColor >> 8) & 255, (int)uiColor & 255);
				pCSpriteSheetRegionList.Add(pCSpriteSheetRegion);
			}

			return pCSpriteSheetRegionList;
		}
		#endregion
	}
}
