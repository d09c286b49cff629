/*
 * Builds a camera whose matrix is a pure translation that moves the viewpoint to the origin, with
 * no rotation toward the look-at point.
 */
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Controls.Simple3D
{
    class PerspectiveCamera : Camera
    {
        public PerspectiveCamera(Point3D pointOfView, Point3D lookAtPoint, Point3D worldUpVector, double fov)
            : base(CreateMatrix(pointOfView, lookAtPoint, worldUpVector), fov)
        {
        }

        #region Factory

        /// <summary>
        ///     Creates a new perspective camera, positioned on the negative z-axis at the given distance, looking straight
        ///     at the origin (0,0,0).
        /// </summary>
        /// <param name="distance">The distance between the camera and the rotation point of the scene</param>
        /// <param name="fov">Field of view of the camera</param>
        /// <returns>Returns a new PerspectiveCamera</returns>
        public static PerspectiveCamera CreateLookAtCenterPerspectiveCamera(double distance, double fov)
        {
            // Example: distance 5 puts the eye at (0,0,-5), so CreateMatrix sets offsets (0,0,5),
            // and a point at the scene origin ends up at z = 5 in front of the camera.
            return new PerspectiveCamera(new Point3D(0, 0, -distance), new Point3D(0, 0, 0), new Point3D(0, 1, 0), fov);
        }

        private static Matrix3D CreateMatrix(Point3D pointOfView, Point3D lookAtPoint, Point3D worldUpVector)
        {
            var m = Matrix3D.Identity;

            // Negating the eye position and adding it to every point places the eye at the origin,
            // while the axes keep their directions.
            m.OffsetX = -pointOfView.XPosition;
            m.OffsetY = -pointOfView.YPosition;
            m.OffsetZ = -pointOfView.ZPosition;

            return m;
        }
        #endregion
    }
}
