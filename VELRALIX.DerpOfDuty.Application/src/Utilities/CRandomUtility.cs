using System;

namespace VELRALIX.Utilities
{
    /// <summary>
    /// One shared random source for the game.
    /// </summary>
    public static class CRandomUtility
    {
        static Random m_pRandom = new Random();

        /// <summary>
        /// A value from fMin up to, but not including, fMax.
        /// </summary>
        public static float RandomBetween(float fMin, float fMax)
        {
            return fMin + (float)m_pRandom.NextDouble() * (fMax - fMin);
        }
    }
}
