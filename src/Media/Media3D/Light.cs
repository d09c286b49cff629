/*
 * Base for lights in the scene model: a light has a color (white by default), no geometry and
 * empty bounds, and does nothing in the vertex stage. Subclasses define through
 * TransformParameters how their parameters respond to the camera and external transforms.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;


namespace Dornezo.Windows.Media.Media3D
{
    public abstract class Light : Model3D
    {
        #region Dependency Properties

        /// <summary>Identifies the Color dependency property.</summary>
        public static readonly DependencyProperty ColorProperty =
            Freezable.Register("Color", typeof(Color), typeof(Light), new PropertyMetadata(Colors.White, Freezable.PropertyChangedHandler));

        /// <summary>
        /// Gets or sets the color of the light. This is a dependency property.
        /// </summary>
        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }


        #endregion Dependency Properties

        #region Public Methods
        /// <summary>
        /// Receives the camera and external matrices; the ambient light leaves this empty.
        /// </summary>
        internal abstract void TransformParameters(Matrix3D cameraTransform, Matrix3D externalTransform);
        #endregion Public Methods

        public override Rect3D Bounds
        {
            get { return Rect3D.Empty; }
        }

        /// <summary>
        /// lights don't have geometry
        /// </summary>
        internal override List<TrianglePrimitive> GetTriangles(Visual3D visual)
        {
            // Returns null rather than an empty list, so code gathering triangles from models must
            // allow for null.
            return null;
        }

        internal override void RunVertexStage(Matrix3D cameraTransform, Matrix3D externalTransform, Matrix3D ndcToScreenTransform, bool forceVertexStage, bool rebuildBSP)
        {
            // no triangles to process
        }

        internal Vector3D InfiniteDirection { get; set; }

        internal ModelVisual3D Visual { get; set; }
    }
}
