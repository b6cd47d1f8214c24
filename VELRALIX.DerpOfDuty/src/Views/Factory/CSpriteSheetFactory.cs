/*
 * Loads the game's sprite sheets through a private content manager and hands out their textures,
 * sprite keys, counts and source rectangles by sheet enum. Initialize must run before any getter,
 * because the array only exists after it. Each getter turns the enum into an array slot by
 * subtracting one.
 */
using VELRALIX.DerpOfDuty.Enumerations;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.SpriteSheet.Runtime;
using System;

namespace VELRALIX.DerpOfDuty.Views.Factory
{
    public class CSpriteSheetFactory
    {
        private ContentManager  m_pContentManager;
        private CSpriteSheet[]  m_pCSpriteSheet;

        public CSpriteSheetFactory()
        {
        }

        public void Initialize(Game pGame)
        {
            // This manager is rooted at the Content folder and shares the game's services, so the
            // sheets it loads are owned by this factory, not by the game's own content manager.
            m_pContentManager = new ContentManager(pGame.Services, "Content");

            // Each sheet sits at a fixed index, and the getters' enum-minus-one lookup depends on
            // that index staying put.
            m_pCSpriteSheet = new CSpriteSheet[12];
            m_pCSpriteSheet[0] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Gui");
            m_pCSpriteSheet[1] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Girls");
            m_pCSpriteSheet[3] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Exterior");
            m_pCSpriteSheet[4] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Warden.And.Cherry");
            m_pCSpriteSheet[5] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Items");
            m_pCSpriteSheet[6] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Furniture");
            m_pCSpriteSheet[7] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Rednecks");
            m_pCSpriteSheet[8] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Effects");
            m_pCSpriteSheet[9] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Toaster.Puzzle");
            m_pCSpriteSheet[10] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Beer.Lifter");
            m_pCSpriteSheet[11] = m_pContentManager.Load<CSpriteSheet>(@"Sprite Sheets\Target.Shooter");
        }

        public Texture2D GetTexture(SpriteSheetEnum pSpriteSheetEnum)
        {
            // An enum value of 6 reads slot 5, which holds the Items sheet.
            return m_pCSpriteSheet[(int)pSpriteSheetEnum - 1].GetTexture();
        }

        public String GetKey(SpriteSheetEnum pSpriteSheetEnum, int iSpriteIndex)
        {
            return m_pCSpriteSheet[(int)pSpriteSheetEnum - 1].GetKey(iSpriteIndex);
        }

        public int GetCount(SpriteSheetEnum pSpriteSheetEnum)
        {
            return m_pCSpriteSheet[(int)pSpriteSheetEnum - 1].GetCount();
        }

        /// <summary>
        /// Finds a sprite's source rectangle by its name in the sheet, as CMessageBoxMenu does for
        /// its window and button images.
        /// </summary>
        public Rectangle GetTextureRectangle(SpriteSheetEnum pSpriteSheetEnum, String sName)
        {
            return m_pCSpriteSheet[(int)pSpriteSheetEnum - 1].SourceRectangle(sName);
        }

        /// <summary>
        /// Finds the same kind of source rectangle, but by numeric id instead of by name.
        /// </summary>
        public Rectangle GetTextureRectangle(SpriteSheetEnum pSpriteSheetEnum, int iOID)
        {
            return m_pCSpriteSheet[(int)pSpriteSheetEnum - 1].SourceRectangle(iOID);
        }
    }
}
