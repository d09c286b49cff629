/*
 * Exposes a Quaternion as a dependency property of a Rotation3D and turns it into a matrix on
 * request. GetMatrix copies the four components into the platform's
 * System.Windows.Media.Media3D.Quaternion. Matrix3D.RotateAt then applies that rotation about the
 * given center to a fresh matrix.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    public class QuaternionRotation3D : Rotation3D
    {
        #region Constructors

        public QuaternionRotation3D()
        {
        }

        public QuaternionRotation3D(Quaternion quaternion)
        {
            this.Quaternion = quaternion;
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// The registered default value is default(Quaternion), which behaves as the identity
        /// rotation. A new instance therefore rotates nothing until a quaternion is set.
        /// </summary>
        [Description("Gets or sets the Quaternion that defines the destination rotation. This is a dependency property.")]
        public Quaternion Quaternion
        {
            get { return (Quaternion)GetValue(QuaternionProperty); }
            set { SetValue(QuaternionProperty, value); }
        }

        #endregion Public Properties

        #region Internal Methods

        internal override Matrix3D GetMatrix(Point3D center)
        {
            Matrix3D matrix = new Matrix3D();
            // The components are copied one by one because RotateAt takes the platform quaternion
            // type, not this namespace's struct.
            matrix.RotateAt(new System.Windows.Media.Media3D.Quaternion(this.Quaternion.X, this.Quaternion.Y, this.Quaternion.Z, this.Quaternion.W), center);
            return matrix;
        }

        #endregion Internal Methods

        // Using a DependencyProperty as the backing store for Quaternion.  This enables animation, styling, binding, etc...
        [DescriptionAttribute("Identifies the Quaternion dependency property.")]
        public static readonly DependencyProperty QuaternionProperty =
          Freezable.Register("Quaternion",
                             typeof(Quaternion), typeof(QuaternionRotation3D),
                             new PropertyMetadata(default(Quaternion),
                                                  new PropertyChangedCallback(Freezable.PropertyChangedHandler)));

    }
}
