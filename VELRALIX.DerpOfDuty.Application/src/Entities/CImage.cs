/*
 * Describes one image from a sprite sheet by OID, name and file name, together with a list of
 * CCircle hit areas. Intersects reports whether a point falls inside any of those circles, so its
 * result depends on the circles' transformed positions at the time of the call.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using VELRALIX.DerpOfDuty.Enumerations;

using VELRALIX.Utilities;

using VELRALIX;
using VELRALIX.DerpOfDuty.Data;

namespace VELRALIX.DerpOfDuty.Application.Entities
{
    public class CImage
    {
        // Attributes
        int m_iOID;
        public SpriteSheetEnum m_pSpriteSheetEnum;
        string m_sName;
        string m_sFileName;

        
        /// <summary>
        /// Starts empty rather than null, so Intersects on an image without circles returns false.
        /// </summary>
        List<CCircle> m_pCCircleList = new List<CCircle>();

        public CImage()
        {
        }

        public void Initialize()
        {   
        }

        #region properties
        public int OID 
        { 
            set { m_iOID = value; } 
            get { return m_iOID; } 
        }
        public string Name
        {
            set { m_sName = value; }
            get { return m_sName; }
        }
        public string FileName
        {
            set { m_sFileName = value; }
            get { return m_sFileName; }
        }
        public SpriteSheetEnum SpriteSheet
        {
            set { m_pSpriteSheetEnum = value; }
            get { return m_pSpriteSheetEnum; }
        }
        public List<CCircle> CircleList
        {
            set { m_pCCircleList = value; }
            get { return m_pCCircleList; }         
        }
        #endregion
      
        /// <summary>
        /// Stops at the first circle whose transformed position and radius contain the point
        /// according to CVectorUtility.BoundingCircle; radii are used unscaled here.
        /// </summary>
        public bool Intersects(Vector2 vecPosition)
        {
            foreach (CCircle pCCircle in m_pCCircleList)
            {
                if (CVectorUtility.BoundingCircle(pCCircle.GetTransformedPosition(), pCCircle.GetRadius(), vecPosition, 1))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
