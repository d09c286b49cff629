/*
 * Base for cameras that map 3D points to 2D screen points. Each point is first transformed by the
 * camera matrix, then projected by ThreeDTools using the camera's Scale and Fov, and subclasses
 * supply the matrix.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Controls.Simple3D
{
    abstract class Camera
    {
        #region Constructor
        public Camera(Matrix3D transformation, double fov)
        {
            this.Transformation = transformation;
            this.Fov = fov;
            // Scale is not a constructor argument. It starts at 1.0 and can be set afterwards.
            this.Scale = 1.0;
        }
        #endregion

        #region Properties
        public Matrix3D Transformation { get; set; }
        public double Fov { get; set; }
        public double Scale { get; set; }
        #endregion

        public Point Project(Point3D point)
        {
            return  ThreeDTools.Project(ThreeDTools.Transform(point, this.Transformation), this.Scale, this.Fov);
        }

    

        public Point[] Project(Point3D[] points)
        {
            return ThreeDTools.Project(ThreeDTools.Transform(points, this.Transformation), this.Scale, this.Fov);
        }
    }
}
