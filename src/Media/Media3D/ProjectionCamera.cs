using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// An abstract base class for perspective and orthographic projection cameras.
    /// </summary>
    public abstract class ProjectionCamera : Camera
    {
        /// <summary>Identifies the Position dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionProperty =
            Register("Position", typeof(Point3D), typeof(ProjectionCamera),
            new PropertyMetadata(new Point3D(), CameraPropertyChangedHandler));

        /// <summary>Identifies the NearPlaneDistance dependency property.
        /// </summary>
        public static readonly DependencyProperty NearPlaneDistanceProperty =
            Register("NearPlaneDistance", typeof(double), typeof(ProjectionCamera),
            new PropertyMetadata(0.125, CameraPropertyChangedHandler));

        /// <summary>Identifies the FarPlaneDistance dependency property.
        /// </summary>
        public static readonly DependencyProperty FarPlaneDistanceProperty =
            Register("FarPlaneDistance", typeof(double), typeof(ProjectionCamera),
            new PropertyMetadata(double.PositiveInfinity, CameraPropertyChangedHandler));

        /// <summary>
        /// Gets or sets the position of the camera in world coordinates. This is a dependency property.
        /// </summary>
        public Point3D Position
        {
            get { return (Point3D)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the distance from the camera to the near clipping plane. This is a dependency property.
        /// </summary>
        public double NearPlaneDistance
        {
            get { return (double)GetValue(NearPlaneDistanceProperty); }
            set { SetValue(NearPlaneDistanceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the distance from the camera to the far clipping plane. This is a dependency property.
        /// </summary>
        public double FarPlaneDistance
        {
            get { return (double)GetValue(FarPlaneDistanceProperty); }
            set { SetValue(FarPlaneDistanceProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether a property change recalculates the camera matrix; constructors that set
        /// several properties turn it off and calculate once at the end.
        /// </summary>
        protected bool MatrixCalculationAllowed { get; set; } = true;

        /// <summary>Camera property changed callback: recalculates the matrix when allowed.
        /// </summary>
        protected static void CameraPropertyChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            ProjectionCamera camera = source as ProjectionCamera;
            if (camera != null && camera.MatrixCalculationAllowed)
            {
                camera.CalculateMatrix();
            }

            PropertyChangedHandler(source, eventArgs);
        }
    }
}
