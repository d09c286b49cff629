using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Base class of the perspective cameras: looks from Position along LookDirection, with
    /// UpDirection pointing up, and projects through the ProjectionMatrix of the concrete camera.
    /// </summary>
    public abstract class PerspectiveCameraBase : ProjectionCamera
    {
        /// <summary>Identifies the LookDirection dependency property.
        /// </summary>
        public static readonly DependencyProperty LookDirectionProperty =
            Register("LookDirection", typeof(Vector3D), typeof(PerspectiveCameraBase),
            new PropertyMetadata(new Vector3D(0, 0, -1), CameraPropertyChangedHandler));

        /// <summary>Identifies the UpDirection dependency property.
        /// </summary>
        public static readonly DependencyProperty UpDirectionProperty =
            Register("UpDirection", typeof(Vector3D), typeof(PerspectiveCameraBase),
            new PropertyMetadata(new Vector3D(0, 1, 0), CameraPropertyChangedHandler));

        /// <summary>
        /// Initializes a new instance of the <see cref="PerspectiveCameraBase"/> class.
        /// </summary>
        protected PerspectiveCameraBase()
        {
            this.CalculateMatrix();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PerspectiveCameraBase"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="lookDirection">The look direction.</param>
        /// <param name="upDirection">The up direction.</param>
        protected PerspectiveCameraBase(Point3D position, Vector3D lookDirection, Vector3D upDirection)
        {
            this.MatrixCalculationAllowed = false;
            this.Position = position;
            this.LookDirection = lookDirection;
            this.UpDirection = upDirection;
            this.MatrixCalculationAllowed = true;
            this.CalculateMatrix();
        }

        /// <summary>
        /// Gets or sets the direction in which the camera is looking. This is a dependency property.
        /// </summary>
        public Vector3D LookDirection
        {
            get { return (Vector3D)GetValue(LookDirectionProperty); }
            set { SetValue(LookDirectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the upward direction of the camera. This is a dependency property.
        /// </summary>
        public Vector3D UpDirection
        {
            get { return (Vector3D)GetValue(UpDirectionProperty); }
            set { SetValue(UpDirectionProperty, value); }
        }

        /// <summary>
        /// Gets the projection matrix, which maps camera space to clip space.
        /// </summary>
        internal abstract Matrix3D ProjectionMatrix { get; }

        /// <summary>
        /// Computes the camera matrix (row vectors): the inverse of the camera's Transform, then the
        /// right-handed look-at view (the camera at the origin looking down -z), then the projection.
        /// A point in front of the camera gets w = -z(view) > 0.
        /// </summary>
        protected override void CalculateMatrix()
        {
            Vector3D zAxis = -this.LookDirection;
            zAxis.Normalize();
            Vector3D xAxis = Vector3D.CrossProduct(this.UpDirection, zAxis);
            xAxis.Normalize();
            Vector3D yAxis = Vector3D.CrossProduct(zAxis, xAxis);
            Vector3D position = (Vector3D)this.Position;

            Matrix3D viewMatrix = new Matrix3D(
                xAxis.X, yAxis.X, zAxis.X, 0,
                xAxis.Y, yAxis.Y, zAxis.Y, 0,
                xAxis.Z, yAxis.Z, zAxis.Z, 0,
                -Vector3D.DotProduct(xAxis, position), -Vector3D.DotProduct(yAxis, position), -Vector3D.DotProduct(zAxis, position), 1);

            Matrix3D worldToCamera = Matrix3D.Identity;
            if (this.Transform != null)
            {
                worldToCamera = this.Transform.Value;
                worldToCamera.Invert();
            }

            this.CameraMatrix = worldToCamera * viewMatrix * this.ProjectionMatrix;
        }
    }
}
