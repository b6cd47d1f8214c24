/*
 * One image, holding its OID, name, file name, sprite sheet value and a list of circles; actors
 * hold image OIDs in m_iImageOID and m_iInventoryImageOID.
 */
using System;
using System.Collections.Generic;
using VELRALIX.DerpOfDuty.Enumerations;

namespace VELRALIX.DerpOfDuty.Data.Xml
{
    public class CImageXml
    {
        #region Fields (5)

        public List<CCircleXml> m_pCCircleXmlList = new List<CCircleXml>();
        public SpriteSheetEnum m_pSpriteSheetEnum;
        public String m_sFileName;
        public string m_sName;
        public int m_iOID;

        #endregion Fields

        #region Methods (1)

        // Public Methods (1) 

        public void Initialize()
        {
        }

        #endregion Methods
    }
}
