using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Camera object.
    /// </summary>
    public abstract class Camera : Freezable
    {
        /// <summary>Identifies the Transform dependency property. 
        /// </summary>
        public static readonly DependencyProperty TransformProperty =
            Register("Transform", typeof(Transform3D), typeof(Camera),
            new PropertyMetadata(null, TransformChangedHandler));

        /// <summary>Identifies the Viewport dependency property.
        /// </summary>
        public static readonly DependencyProperty ViewportProperty =
            DependencyProperty.Register("Viewport", typeof(Viewport3D), typeof(Camera),
            new PropertyMetadata(null, ViewportChangedHandler));

        /// <summary>
        /// Transformation matrix of the camera.
        /// </summary>
        protected Matrix3D CameraMatrix { get; set; }

        /// <summary>
        /// Gets or sets the Transform3D applied to the camera. This is a dependency property.
        /// </summary>
        public Transform3D Transform
        {
            get { return (Transform3D)GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Viewport3D that this camera belongs to.
        /// </summary>
        public Viewport3D Viewport
        {
            get { return (Viewport3D)GetValue(ViewportProperty); }
            set { SetValue(ViewportProperty, value); }
        }

        /// <summary>
        /// Computes the camera matrix in concreate class.
        /// </summary>
        protected abstract void CalculateMatrix();

        internal Matrix3D Value
        {
            get { return CameraMatrix; }
        }

        internal virtual void ViewportChanged(Viewport3D oldViewport, Viewport3D newViewport) { }

        /// <summary>Transform property changed callback. 
        /// </summary>
        protected static void TransformChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            Camera camera = source as Camera;
            if (camera != null)
            {
                Transform3D oldT = eventArgs.OldValue as Transform3D;
                if (oldT != null)
                    oldT.Changed -= camera.TransformChanged;

                Transform3D newT = eventArgs.NewValue as Transform3D;
                if (newT != null)
                    newT.Changed += camera.TransformChanged;

                // recalculate
                camera.TransformChanged(camera, null);
            }

            PropertyChangedHandler(source, eventArgs);
        }

        private static void ViewportChangedHandler(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            Camera camera = target as Camera;
            if (camera == null)
                return;

            camera.ViewportChanged(e.OldValue as Viewport3D, e.NewValue as Viewport3D);

            camera.CalculateMatrix();
            PropertyChangedHandler(target, e);
        }

        private void TransformChanged(object sender, EventArgs e)
        {
            CalculateMatrix();
            OnChanged();
        }
    }
}
