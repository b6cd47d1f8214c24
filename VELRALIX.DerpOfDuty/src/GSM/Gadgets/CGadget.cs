using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace VELRALIX.DerpOfDuty.GSM.Gadgets
{
	/// <summary>
	/// Static class used to create consistent style GUI seen in the game.
	/// </summary>
    public static class CGadget
    {
        /// <summary>
        /// Word-wraps text on single spaces within iWidth. The origin puts the first line's center
        /// at vecPosition.Y when iHeight is the block height.
        /// </summary>
        public static void DrawText(SpriteBatch pSpriteBatch, SpriteFont pSpriteFont, string sText, Vector2 vecPosition, int iWidth, int iHeight, Color pColor)
        {
            string[] oWords = sText.Split(' ');
            string sLine = "";
            int iLineCount = 1;
            Vector2 vecOrigin = new Vector2();
            vecOrigin.Y = iHeight * 0.5f;

            foreach (var sWord in oWords)
            {
                // A single word wider than iWidth still goes on its own line; it is never split.
                // When the very first word overflows, an empty line is drawn first.
                if (pSpriteFont.MeasureString(sLine + sWord).X > iWidth)
                {
                    pSpriteBatch.DrawString(pSpriteFont, sLine, vecPosition, pColor, 0, vecOrigin, 1, 0, 0);
                    // Each drawn line advances by its own measured height rather than by
                    // LineSpacing.
                    vecPosition.Y += pSpriteFont.MeasureString(sLine).Y;
                    sLine = sWord + ' '; //need to reset the line with the current word.
                    iLineCount++;
                }
                else
                {
                    sLine = sLine + sWord + ' ';
                }
            }

            pSpriteBatch.DrawString(pSpriteFont, sLine, vecPosition, pColor, 0, vecOrigin, 1, 0, 0);
        }

        /// <summary>
        /// Uses the same wrap rule as DrawText but counts LineSpacing per line. Example: 3 wrapped
        /// lines with spacing 30 gives 90. Empty text still gives one line.
        /// </summary>
        public static int CalcTextHeight(SpriteFont pSpriteFont, string sText, int iWidth)
        {
            string[] oWords = sText.Split(' ');
            string sLine = "";
            float fHeight = 0;

            foreach (var sWord in oWords)
            {
                if (pSpriteFont.MeasureString(sLine + sWord).X > iWidth)
                {
                    //Add extra height to move on from previous line entry
                    fHeight += pSpriteFont.LineSpacing;
                    
                    sLine = sWord + ' '; //need to reset the line with the current word.
                }
                else
                {
                    sLine = sLine + sWord + ' ';
                }
            }

            //Add height again for that additional text line.
            fHeight += pSpriteFont.LineSpacing;

            return (int)fHeight;
        }

        /// <summary>
        /// The same wrap rule again. The result is never below 1, and it stays in step with
        /// CalcTextHeight divided by LineSpacing.
        /// </summary>
        public static int CountTextLines(SpriteFont pSpriteFont, string sText, int iWidth)
        {
            string[] oWords = sText.Split(' ');
            string sLine = "";
            int iLineCount = 0;

            foreach (var sWord in oWords)
            {
                if (pSpriteFont.MeasureString(sLine + sWord).X > iWidth)
                {
                    iLineCount++;
                    sLine = sWord + ' '; //need to reset the line with the current word.
                }
                else
                {
                    sLine = sLine + sWord + ' ';
                }
            }

            iLineCount++;

            return iLineCount;
        }
    }
}
