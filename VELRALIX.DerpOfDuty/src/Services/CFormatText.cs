using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Text;                  // Used for the [StringBuilder] class.

namespace VELRALIX.DerpOfDuty.Services
{
    /// <summary>
    /// Formats text for display with a sprite font.
    /// </summary>
    public static class CFormatText
    {
        #region Property Region
        #endregion

        #region Field Region
            private static StringBuilder m_sbText =
                                       new StringBuilder(200);
        #endregion

        #region Method Region

        /// <summary>
        /// Returns a multi line text box, where each line is not more then [iWidth] wide.
        /// </summary>
        /// <param name="pSpriteFont">Font used to calculate the space each character uses.</param>
        /// <param name="sText">Contains the text to be mulitlined.</param>
        /// <param name="iWidth">Is the width that the next line cannot exceed unless it has no whitespace character.</param>
        /// <returns>The shared buffer holding the wrapped text.</returns>
        public static StringBuilder AddLineBreaks(SpriteFont pSpriteFont, string sText, int iWidth)
        {
            const char cWhitespace = ' ';

            int iLineWidth = 0; // Width of the current line while constructing the text block.

            // Build an array of words from the text.
            string[] sWords = sText.Split(cWhitespace);

            // The builder is static and returned directly, so the result is overwritten by the
            // next call and must be used or copied first.
            m_sbText.Length = 0; // Clear the memory of the previously concatenated text.

            // Append each word, breaking the line when it would exceed the width.
            foreach (string sWord in sWords)
            {
                // A word wider than iWidth is still placed whole on its own line. The first word
                // never breaks, so the output does not start with a newline.
                if (iLineWidth > 0 && iLineWidth + pSpriteFont.MeasureString(sWord).X > iWidth)
                {
                    m_sbText.Append('\n');
                    m_sbText.Append(sWord);
                    m_sbText.Append(cWhitespace);
                    // The width includes the trailing space, so every line, including the last,
                    // ends with a space.
                    iLineWidth = (int)pSpriteFont.MeasureString(sWord + cWhitespace).X;
                }
                else
                {
                    m_sbText.Append(sWord);
                    m_sbText.Append(cWhitespace);
                    iLineWidth += (int)pSpriteFont.MeasureString(sWord + cWhitespace).X;
                }
            }
            return m_sbText;
        }
        #endregion
    }
}
