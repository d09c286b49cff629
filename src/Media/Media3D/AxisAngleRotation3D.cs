using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    // Provides the rotation by an arbitrary axis.
    public class AxisAngleRotation3D : Rotation3D
    {
        /// <summary>
        /// Identifies the Angle dependency property.
        /// </summary>
        public static readonly DependencyProperty AngleProperty =
            Register("Angle", typeof(double), typeof(AxisAngleRotation3D),
            new PropertyMetadata(0.0, AxisAngleChangedHandler));

        /// <summary>
        /// Identifies the Axis dependency property.
        /// </summary>
        public static readonly DependencyProperty AxisProperty =
            Register("Axis", typeof(Vector3D), typeof(AxisAngleRotation3D),
            new PropertyMetadata(new Vector3D(0.0, 1.0, 0.0), AxisAngleChangedHandler));

        /// <summary>
        /// Represents the cache value for cosine of angle.
        /// </summary>
        private double cos = 0;

        /// <summary>
        /// Represents the cache value for sinus of angle.
        /// </summary>
        private double sin = 0;

        /// <summary>
        /// Represents the cache value for 1 - cos angle.
        /// </summary>
        private double tau = 0;

        /// <summary>
        /// Initializes a new instance of the AxisAngleRotation3D class that has default values.
        /// </summary>
        public AxisAngleRotation3D()
        {
            CacheMatrixValues();
        }

        /// <summary>
        /// Initializes a new instance of the AxisAngleRotation3D class with the specified axis and angle.
        /// The default is the axis (0,1,0), and default angle is 0.
        /// </summary>
        /// <param name="axis">The axis of rotation.</param>
        /// <param name="angle">The angle, in degrees by which to rotate.</param>
        public AxisAngleRotation3D(Vector3D axis, double angle)
        {
            Axis = axis;
            Angle = angle;
            CacheMatrixValues();
        }

        /// <summary>
        /// Gets or sets the angle of a 3-D rotation, in degrees. This is a dependency property.
        /// </summary>
        public double Angle
        {
            get { return (double) GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the axis of a 3-D rotation. This is a dependency property.
        /// </summary>
        public Vector3D Axis
        {
            get { return (Vector3D) GetValue(AxisProperty); }
            set { SetValue(AxisProperty, value); }
        }

        /// <summary>
        /// Axis or Angle property changed callback.
        /// </summary>
        protected static void AxisAngleChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            AxisAngleRotation3D rotation = source as AxisAngleRotation3D;
            if (rotation != null) rotation.CacheMatrixValues(); 

            PropertyChangedHandler(source, eventArgs);
        }

        internal override Matrix3D GetMatrix(Point3D center)
        {
            Vector3D temp = Axis;
            temp.Normalize();

            double x = temp.X;
            double y = temp.Y;
            double z = temp.Z;

            // Create the combined transformation matrix
            Matrix3D matrix = new Matrix3D(1, 0, 0, 0,
                0, 1, 0, 0,
                0, 0, 1, 0,
                -center.X, -center.Y, -center.Z, 1);
            
            matrix.Append(
                new Matrix3D(
                    tau * x * x + cos,
        tau * x * y + sin * z,
        tau * x * z - sin * y,
        0,

        tau * x * y - sin * z,
        tau * y * y + cos,
        tau * y * z + sin * x,
        0,

        tau * x * z + sin * y,
        tau * y * z - sin * x,
        tau * z * z + cos,
        0,

        0,
        0,
        0,
        1));

            matrix.Append(
                new Matrix3D(1, 0, 0, 0,
                0, 1, 0, 0,
                0, 0, 1, 0,
                center.X, center.Y, center.Z, 1));

            return matrix;
            
        }

        private void CacheMatrixValues()
        {
            double angle = (Angle % 360) * Math.PI / 180;
            this.tau = 1.0 - Math.Cos(angle);
            this.cos = Math.Cos(angle);
            this.sin = Math.Sin(angle);
        }
    }
}
