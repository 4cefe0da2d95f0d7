/*
 * Gives the straight-line distance between two PointF values, as an extension method.
 */
using DwrUtility;
using System;
using System.Drawing;

namespace Main
{
    /// <summary>
    /// 数学相关计算
    /// </summary>
    internal static class MathExtensions
    {
        public static double DistanceTo(this PointF point, PointF p)
        {
            // Square root of the summed squared X and Y differences, so (0,0) to (3,4) gives 5.
            return Math.Sqrt((p.X - point.X) * (p.X - point.X) + (p.Y - point.Y) * (p.Y - point.Y));
        }
    }
}
