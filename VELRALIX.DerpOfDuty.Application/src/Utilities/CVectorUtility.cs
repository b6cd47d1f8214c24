using System;
using Microsoft.Xna.Framework;

namespace VELRALIX.Utilities
{
    /// <summary>
    /// Vector sums shared by the entities and screens. Angles are in radians, measured clockwise
    /// from screen up (negative Y).
    /// </summary>
    public static class CVectorUtility
    {
        /// <summary>
        /// True when the two circles touch or overlap.
        /// </summary>
        public static bool BoundingCircle(Vector2 vecCentre1, int iRadius1, Vector2 vecCentre2, int iRadius2)
        {
            float fReach = iRadius1 + iRadius2;
            return Vector2.DistanceSquared(vecCentre1, vecCentre2) <= fReach * fReach;
        }

        /// <summary>
        /// The offset turned by the angle and added to the position; at angle 0 it is
        /// position + offset.
        /// </summary>
        public static Vector2 CalculateAdjustedPosition(Vector2 vecPosition, float fAngle, Vector2 vecOffset)
        {
            return vecPosition + Vector2.Transform(vecOffset, Matrix.CreateRotationZ(fAngle));
        }

        /// <summary>
        /// The heading from one point to another: 0 is up, PI/2 is right, PI is down and -PI/2
        /// is left.
        /// </summary>
        public static float CalculateAngleBetween(Vector2 vecFrom, Vector2 vecTo)
        {
            return (float)Math.Atan2(vecTo.X - vecFrom.X, -(vecTo.Y - vecFrom.Y));
        }

        /// <summary>
        /// The signed difference of two angles, brought into -PI to PI.
        /// </summary>
        public static float CalculateAngleDifference(float fAngle1, float fAngle2)
        {
            return MathHelper.WrapAngle(fAngle1 - fAngle2);
        }

        public static double CalculateDistance(Vector2 vecFrom, Vector2 vecTo)
        {
            return Vector2.Distance(vecFrom, vecTo);
        }
    }
}
