/*
 * Point helpers for the simple 3D cameras: Transform moves points by a matrix, and Project makes
 * a perspective view of them by dividing x and y by the depth z and multiplying by the camera's
 * scale and field-of-view factor. Both return new points and leave their arguments unchanged.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Controls.Simple3D
{
    internal static class ThreeDTools
    {
        #region Transform
        /// <summary>
        /// Returns the point transformed by the matrix (a projective matrix divides by w).
        /// </summary>
        public static Point3D Transform(Point3D point, Matrix3D matrix)
        {
            var transformed = matrix.Transform(new System.Windows.Media.Media3D.Point3D(point.XPosition, point.YPosition, point.ZPosition));
            return new Point3D(transformed.X, transformed.Y, transformed.Z);
        }

        /// <summary>
        /// Returns a new array holding each point transformed by the matrix.
        /// </summary>
        public static Point3D[] Transform(Point3D[] points, Matrix3D matrix)
        {
            var result = new Point3D[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i] = Transform(points[i], matrix);
            }

            return result;
        }
        #endregion

        #region Project
        /// <summary>
        /// Projects a point in camera space, with the eye at the origin looking along +z: x and y
        /// are divided by z and multiplied by scale and fov. A point at z = fov keeps its x and y
        /// when scale is 1.
        /// </summary>
        public static Point Project(Point3D point, double scale, double fov)
        {
            double factor = scale * fov / point.ZPosition;
            return new Point(point.XPosition * factor, point.YPosition * factor);
        }

        /// <summary>
        /// Returns a new array holding each point projected as by Project(Point3D, double, double).
        /// </summary>
        public static Point[] Project(Point3D[] points, double scale, double fov)
        {
            var result = new Point[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                result[i] = Project(points[i], scale, fov);
            }

            return result;
        }
        #endregion
    }
}
