using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.DerpOfDuty.SpriteSheet.Runtime
{
	/// <summary>
	/// One texture holding many sprites, each a named source rectangle. Index i is the i-th entry
	/// in the order the content file lists them. Built by CSpriteSheetReader.
	/// </summary>
	public class CSpriteSheet
	{
		#region Variables
		private Texture2D					m_pTexture;
		private String[]					m_sKeyArray;
		private Rectangle[]					m_recSourceArray;
		private Dictionary<String, int>		m_pIndexDictionary;
		#endregion

		#region Initialize
		internal CSpriteSheet(Texture2D pTexture, String[] sKeyArray, Rectangle[] recSourceArray)
		{
			m_pTexture = pTexture;
			m_sKeyArray = sKeyArray;
			m_recSourceArray = recSourceArray;

			m_pIndexDictionary = new Dictionary<String, int>(sKeyArray.Length);
			for (int i = 0; i < sKeyArray.Length; i++)
			{
				m_pIndexDictionary.Add(sKeyArray[i], i);
			}
		}
		#endregion

		#region Methods
		public Texture2D GetTexture()
		{
			return m_pTexture;
		}

		public String GetKey(int iIndex)
		{
			return m_sKeyArray[iIndex];
		}

		public int GetCount()
		{
			return m_sKeyArray.Length;
		}

		/// <summary>
		/// Names are matched exactly; a name the sheet lacks throws KeyNotFoundException.
		/// </summary>
		public Rectangle SourceRectangle(String sName)
		{
			return m_recSourceArray[m_pIndexDictionary[sName]];
		}

		public Rectangle SourceRectangle(int iIndex)
		{
			return m_recSourceArray[iIndex];
		}
		#endregion
	}
}
