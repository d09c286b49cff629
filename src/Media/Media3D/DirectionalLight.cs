using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Represents a planar light that is situated infinitely far away.
    /// </summary>
    public class DirectionalLight : Light
    {
        #region Dependency Property Support


        /// <summary>
        /// Identifies the <see cref="Direction"/> dependency property.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Required for dependency property."), SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo", Justification = "Dornezo is the name."), SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Direction dependency property.")]
        public static readonly DependencyProperty DirectionProperty = Freezable.Register("Direction", typeof(Vector3D), typeof(DirectionalLight), new PropertyMetadata(new Vector3D(0, 0, -1), DirectionChangedHandler));
        /// <summary>
        /// Gets or sets the normalized vector describing the direction of light emission.
        /// </summary>
        [System.ComponentModel.Description("Represents the vector along which the light's effect will be seen on models in a 3-D scene. This is a dependency property.")]
        public Vector3D Direction
        {
            get
            {
                return (Vector3D)GetValue(DirectionProperty);
            }
            set { SetValue(DirectionProperty, value); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// 	Initializes a new instance of the DirectionalLight class.
        /// </summary>
        public DirectionalLight()
        {
        }

        /// <summary>
        /// 	Initializes a new instance of the DirectionalLight class.
        /// Constructor to generate a directional light.
        /// </summary>
        /// <param name="diffuseColor"> 	Diffusion color.
        /// </param><param name="direction"> 	Direction Vector3D.
        /// </param>
        public DirectionalLight(System.Windows.Media.Color diffuseColor, Vector3D direction)
        {
            Color = diffuseColor;
            Direction = direction;
        }

        #endregion

        #region Internal Methods
        internal override void TransformParameters(Matrix3D cameraTransform, Matrix3D externalTransform)
        {
            Matrix3D localMatrix = Visual == null || Visual.Transform == null ? Matrix3D.Identity : Visual.Transform.Value;
            Matrix3D resultMatrix = localMatrix * externalTransform;
            Vector3D direction = -Direction * resultMatrix;
            direction.Normalize();
            InfiniteDirection = direction;
        }

        #endregion

 
        #region DirectionChanged Handler
        /// <summary>
        /// Direction property changed callback.
        /// </summary>
        /// <param name="source">Source of notification.</param>
        /// <param name="eventArgs">Notification parameters.</param>
        [System.ComponentModel.Description("Direction property changed callback.")]
        private static void DirectionChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            DirectionalLight light = source as DirectionalLight;
            if (light != null)
            {
                Vector3D direction = -light.Direction;
                direction.Normalize();
                light.InfiniteDirection = direction;
            }
            Freezable.PropertyChangedHandler(source, eventArgs);
        }
        #endregion

    }
}
