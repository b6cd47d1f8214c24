using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;

namespace VELRALIX.DerpOfDuty.Pipeline
{
	/*==========================================================
	 * CSpriteSheetRegion
	 * 
	 * @Comment: One named region of a sprite sheet: its size and fill colour from the .sheet
	 *           file, and its place in the packed texture.
	 * ==========================================================*/
	public class CSpriteSheetRegion
	{
		#region Variables
		public String m_sName;
		public Color m_pColor;
		public Rectangle m_recBounds;
		#endregion
	}

	/*==========================================================
	 * CSpriteSheetContent
	 * 
	 * @Comment: A processed sprite sheet: the packed texture and its regions in file order.
	 * ==========================================================*/
	public class CSpriteSheetContent
	{
		#region Variables
		public Texture2DContent m_pTexture;
		public List<CSpriteSheetRegion> m_pCSpriteSheetRegionList;
		#endregion
	}
}
