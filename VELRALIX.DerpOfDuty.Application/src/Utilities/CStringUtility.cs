using System;

namespace VELRALIX.Utilities
{
    /// <summary>
    /// Left and Right take the first or last characters of a name; a name shorter than the count
    /// is returned whole.
    /// </summary>
    public static class CStringUtility
    {
        public static string Left(this string sText, int iCount)
        {
            return sText.Substring(0, Math.Min(iCount, sText.Length));
        }

        public static string Right(this string sText, int iCount)
        {
            return sText.Substring(sText.Length - Math.Min(iCount, sText.Length));
        }
    }
}
