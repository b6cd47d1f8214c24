using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace VELRALIX.Utilities
{
    /// <summary>
    /// Draws a line with the SpriteBatch that the screen manager registers in Game.Services; it is
    /// called while that batch is open.
    /// </summary>
    public static class CLineUtility
    {
        /// <summary>
        /// Stretches the source region from one point to the other, iWidth pixels thick.
        /// </summary>
        public static void Draw(Game pGame, Vector2 vecFrom, Vector2 vecTo, Texture2D pTexture, Rectangle recSource, int iWidth)
        {
            SpriteBatch pSpriteBatch = (SpriteBatch)pGame.Services.GetService(typeof(SpriteBatch));
            Vector2 vecLine = vecTo - vecFrom;
            float fAngle = (float)Math.Atan2(vecLine.Y, vecLine.X);
            Vector2 vecScale = new Vector2(vecLine.Length() / recSource.Width, (float)iWidth / recSource.Height);

            pSpriteBatch.Draw(pTexture, vecFrom, recSource, Color.White, fAngle, new Vector2(0, recSource.Height * 0.5f), vecScale, SpriteEffects.None, 0f);
        }
    }
}
