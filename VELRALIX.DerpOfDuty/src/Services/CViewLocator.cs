using Microsoft.Xna.Framework.Graphics;
using VELRALIX.DerpOfDuty.GSM.Managers;
using VELRALIX.DerpOfDuty.Views.Factory;
using VELRALIX.DerpOfDuty.Views.ParticleSystem;
using VELRALIX.DerpOfDuty.Views.Renderers;

namespace VELRALIX.DerpOfDuty.Services
{
    /// <summary>
    /// Static registry of view services. Getters return null until the matching Register is called
    /// or after an Unregister, so register everything before screens load.
    /// </summary>
    public class CViewLocator
    {
        private static CTextureFactory m_pCTextureFactory;
        private static CSpriteSheetFactory m_pCSpriteSheetFactory;
        private static CTrailerRenderer m_pCTrailerRenderer;
        private static CParticleRenderer m_pCParticleRenderer;

        /// <summary>
        /// Registers the texture factory.
        /// </summary>
        /// <param name="pCTextureFactory">The texture factory.</param>
        public static void Register(CTextureFactory pCTextureFactory)
        {
            m_pCTextureFactory = pCTextureFactory;
        }

        /// <summary>
        /// Registers the particle renderer.
        /// </summary>
        /// <param name="pCParticleRenderer">The particle renderer.</param>
        public static void Register(CParticleRenderer pCParticleRenderer)
        {
            m_pCParticleRenderer = pCParticleRenderer;
        }

        /// <summary>
        /// Registers the trailer renderer.
        /// </summary>
        /// <param name="pCTrailerRenderer">The p C trailer renderer.</param>
        public static void Register(CTrailerRenderer pCTrailerRenderer)
        {
            m_pCTrailerRenderer = pCTrailerRenderer;
        }

        /// <summary>
        /// Gets the particle renderer.
        /// </summary>
        /// <returns></returns>
        public static CParticleRenderer GetParticleRenderer()
        {
            return m_pCParticleRenderer;
        }

        /// <summary>
        /// Gets the texture factory.
        /// </summary>
        /// <returns></returns>
        public static CTextureFactory GetTextureFactory()
        {
            return m_pCTextureFactory;
        }

        /// <summary>
        /// Gets the trailer renderer.
        /// </summary>
        /// <returns></returns>
        public static CTrailerRenderer GetTrailerRenderer()
        {
            return m_pCTrailerRenderer;
        }

        /// <summary>
        /// Unregisters the texture.
        /// </summary>
        public static void UnregisterTexture()
        {
            m_pCTextureFactory = null;
        }

        /// <summary>
        /// Registers the specified sprite sheet factory.
        /// </summary>
        /// <param name="pCSpriteSheetFactory">The sprite sheet factory.</param>
        public static void Register(CSpriteSheetFactory pCSpriteSheetFactory)
        {
            m_pCSpriteSheetFactory = pCSpriteSheetFactory;
        }

        /// <summary>
        /// Gets the sprite sheet factory.
        /// </summary>
        /// <returns></returns>
        public static CSpriteSheetFactory GetSpriteSheetFactory()
        {
            return m_pCSpriteSheetFactory;
        }

        /// <summary>
        /// Unregisters the sprite sheet factory.
        /// </summary>
        public static void UnregisterSpriteSheet()
        {
            m_pCSpriteSheetFactory = null;
        }

        /// <summary>
        /// Unregister the particle renderer.
        /// </summary>
        public static void UnregisterParticleRenderer()
        {
            m_pCParticleRenderer = null;
        }

        /// <summary>
        /// Unregisters the trailer renderer.
        /// </summary>
        public static void UnregisterTrailerRenderer()
        {
            m_pCTrailerRenderer = null;
        }
    }
}
