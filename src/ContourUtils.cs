using System.Windows;

namespace DataManager
{
    public static class ContourUtils
    {
        /// <summary>
        /// Centre of the circle through the three points of an arc: where the perpendicular
        /// bisectors of start-mid and mid-end meet. Points on one line have no such circle, and
        /// the result then holds infinite or NaN coordinates.
        /// </summary>
        public static Point ComputeArcCenter(Point start, Point mid, Point end)
        {
            double d = 2 * (start.X * (mid.Y - end.Y) + mid.X * (end.Y - start.Y) + end.X * (start.Y - mid.Y));
            double s2 = start.X * start.X + start.Y * start.Y;
            double m2 = mid.X * mid.X + mid.Y * mid.Y;
            double e2 = end.X * end.X + end.Y * end.Y;
            return new Point
            {
                X = (s2 * (mid.Y - end.Y) + m2 * (end.Y - start.Y) + e2 * (start.Y - mid.Y)) / d,
                Y = (s2 * (end.X - mid.X) + m2 * (start.X - end.X) + e2 * (mid.X - start.X)) / d
            };
        }
    }
}
