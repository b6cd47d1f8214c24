/*
 * Loads a fixed set of nine sprite fonts on demand and hands them out by GuiFonts value through
 * one shared instance. Callers reach the instance with GetInstance and ask for a font with
 * GetGuiFont, passing the Game. The first such request builds a ContentManager from that game's
 * services, loads every font at once, and gives each font a space as its fallback character. Later
 * requests skip loading and return the same cached SpriteFont objects.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace VELRALIX.DerpOfDuty.Views.Factory
{
    internal class CFontFactory
    {
        #region Constants and Fields

        /// <summary>
        /// The shared instance, created by the first GetInstance call and held in a static field
        /// after that.
        /// </summary>
        private static CFontFactory m_pCFontFactory;

        private SpriteFont m_pMoireExtraBold18SpriteFont;

        private SpriteFont m_pMoireExtraBold24SpriteFont;

        private SpriteFont m_pMoire24SpriteFont;

        private SpriteFont m_pMoire26SpriteFont;

        private SpriteFont m_pMoireExtraBold30SpriteFont;

        private SpriteFont m_pMoireExtraBold36SpriteFont;

        private SpriteFont m_pMoireExtraBold42SpriteFont;

        private SpriteFont m_pMoireExtraBold48SpriteFont;

        private SpriteFont m_pCantarell24Regular;

        /// <summary>
        /// Created by this factory from the first Game passed in; every font is loaded through it.
        /// </summary>
        private ContentManager m_pContentManager;

        /// <summary>
        /// Raised when LoadFonts first runs, so the fonts are loaded at most once.
        /// </summary>
        private bool m_bFontsAreLoaded;

        #endregion

        #region Semi-Public Methods

        /// <summary>
        /// Creates the instance on the first call and returns that same instance on every later
        /// call.
        /// </summary>
        public static CFontFactory GetInstance()
        {
            if (m_pCFontFactory == null)
            {
                m_pCFontFactory = new CFontFactory();
            }

            return m_pCFontFactory;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Constructor marked private to prevent instantiation.
        /// </summary>
        private CFontFactory()
        {
        }

        /// <summary>
        /// Only the first call does any work; the pGame passed on later calls is ignored.
        /// </summary>
        private void LoadFonts(Game pGame)
        {
            if (!m_bFontsAreLoaded)
            {
                // The flag is raised before loading, so if a Load call throws, later calls do not
                // try again.
                m_bFontsAreLoaded = true;

                // Asset names are relative to the Content root and built with backslash
                // separators, for example Textures\Fonts\Moire-24.
                m_pContentManager = new ContentManager(pGame.Services, "Content");
                m_pMoireExtraBold18SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-Extra-Bold-18");
                m_pMoireExtraBold24SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-Extra-Bold-24");
                m_pMoire24SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-24");
                m_pMoire26SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-26");
                m_pMoireExtraBold30SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-Extra-Bold-30");
                m_pMoireExtraBold36SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-Extra-Bold-36");
                m_pMoireExtraBold42SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-Extra-Bold-42");
                m_pMoireExtraBold48SpriteFont = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Moire-Extra-Bold-48");
                m_pCantarell24Regular = m_pContentManager.Load<SpriteFont>("Textures" + '\\' + "Fonts" + '\\' + "Cantarell.24.Regular");

                // With DefaultCharacter set, drawing or measuring a character the font lacks uses
                // a space instead of throwing.
                m_pMoireExtraBold18SpriteFont.DefaultCharacter = ' ';
                m_pMoireExtraBold24SpriteFont.DefaultCharacter = ' ';
                m_pMoire24SpriteFont.DefaultCharacter = ' ';
                m_pMoire26SpriteFont.DefaultCharacter = ' ';
                m_pMoireExtraBold30SpriteFont.DefaultCharacter = ' ';
                m_pMoireExtraBold36SpriteFont.DefaultCharacter = ' ';
                m_pMoireExtraBold42SpriteFont.DefaultCharacter = ' ';
                m_pMoireExtraBold48SpriteFont.DefaultCharacter = ' ';
                m_pCantarell24Regular.DefaultCharacter = ' ';
            }
        }

        #endregion

        #region Semi-Public Methods

        /// <summary>
        /// Makes sure the fonts are loaded, then maps the enum value to its cached font.
        /// </summary>
        public SpriteFont GetGuiFont(Game pGame, GuiFonts pGuiFont)
        {
            LoadFonts(pGame);

            switch (pGuiFont)
            {
                case GuiFonts.MoireExtraBold18SpriteFont:
                    return m_pMoireExtraBold18SpriteFont;

                case GuiFonts.MoireExtraBold24SpriteFont:
                    return m_pMoireExtraBold24SpriteFont;

                case GuiFonts.Moire24SpriteFont:
                    return m_pMoire24SpriteFont;

                case GuiFonts.Moire26SpriteFont:
                    return m_pMoire26SpriteFont;

                case GuiFonts.MoireExtraBold30SpriteFont:
                    return m_pMoireExtraBold30SpriteFont;

                case GuiFonts.MoireExtraBold36SpriteFont:
                    return m_pMoireExtraBold36SpriteFont;

                case GuiFonts.MoireExtraBold42SpriteFont:
                    return m_pMoireExtraBold42SpriteFont;

                case GuiFonts.MoireExtraBold48SpriteFont:
                    return m_pMoireExtraBold48SpriteFont;

                case GuiFonts.Cantarell24Regular:
                    return m_pCantarell24Regular;

                // A GuiFonts value with no case here throws instead of returning null.
                default:
                    throw new System.Exception("Error: Unable to find Font!");
            }
        }

        #endregion
    }
}
