using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Describes how a camera is placed in the 3D world, its distance from the view plane, and its viewport.
    /// </summary>
    public class ViewportCamera : PerspectiveCameraBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewportCamera"/> class.
        /// </summary>
        public ViewportCamera()
        { 

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewportCamera"/> class.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="lookDirection">The look direction.</param>
        /// <param name="upDirection">The up direction.</param>
        /// <param name="fieldOfView">The field of view.</param>
        public ViewportCamera(
            Point3D position,
            Vector3D lookDirection,
            Vector3D upDirection,
            double fieldOfView)
            : base(position, lookDirection, upDirection)
        {
            this.MatrixCalculationAllowed = false;
            this.FieldOfView = fieldOfView;
            this.MatrixCalculationAllowed = true;
            this.CalculateMatrix();
        }

        /// <summary>
        /// Identifies the FieldOfView dependency property.
        /// </summary>
        [Description("Identifies the FieldOfView dependency property.")]
        public static readonly DependencyProperty FieldOfViewProperty =
          DependencyProperty.Register(
            "FieldOfView",
            typeof(double),
            typeof(ViewportCamera),
            new PropertyMetadata(
              1.0,
              new PropertyChangedCallback(ProjectionCamera.CameraPropertyChangedHandler)));

        /// <summary>
        /// Gets or sets the distance to the viewport.
        /// </summary>
        /// <value>
        /// The field of view.
        /// </value>
        [Description("Gets or sets the distance to the viewport.")]
        public double FieldOfView
        {
            get
            {
                return (double)this.GetValue(ViewportCamera.FieldOfViewProperty);
            }

            set
            {
                this.SetValue(ViewportCamera.FieldOfViewProperty, value);
            }
        }

        /// <summary>
        /// Gets the projection matrix.
        /// </summary>
        /// <value>
        /// The projection matrix.
        /// </value>
        internal override Matrix3D ProjectionMatrix
        {
            get
            {
                double halfAngle = (Math.PI * this.FieldOfView) / 360d;
                double xScale = 1d / Math.Tan(halfAngle);
                double yScale = xScale;
                if (this.ViewportWidth < this.ViewportHeight)
                {
                    yScale *= this.ViewportWidth / this.ViewportHeight;
                }
                else
                {
                    xScale *= this.ViewportHeight / this.ViewportWidth;
                }

                double zScale = double.IsPositiveInfinity(this.FarPlaneDistance) ? -1d : (this.FarPlaneDistance / (this.NearPlaneDistance - this.FarPlaneDistance));
                double zOffset = this.NearPlaneDistance * zScale;
                return new Matrix3D(
                  xScale, 0d, 0d, 0d,
                  0d, yScale, 0d, 0d,
                  0d, 0d, zScale, -1d,
                  0d, 0d, zOffset, 0d);
            }
        }

        /// <summary>
        /// Gets the width of the viewport.
        /// </summary>
        /// <value>
        /// The width of the viewport.
        /// </value>
        private double ViewportWidth
        {
            get
            {
                return (this.Viewport != null) ? this.Viewport.ActualWidth : 1.0;
            }
        }

        /// <summary>
        /// Gets the height of viewport.
        /// </summary>
        /// <value>
        /// The height of the viewport.
        /// </value>
        private double ViewportHeight
        {
            get
            {
                return (this.Viewport != null) ? this.Viewport.ActualHeight : 1.0;
            }
        }

        /// <summary>
        /// Override in descendant classes to be notified of an viewport change.
        /// Subscribes to the size changes of the new viewport.
        /// </summary>
        /// <param name="oldViewport">The old viewport.</param>
        /// <param name="newViewport">The new viewport.</param>
        internal override void ViewportChanged(Viewport3D oldViewport, Viewport3D newViewport)
        {
            if (oldViewport != null)
            {
                oldViewport.SizeChanged -= new SizeChangedEventHandler(this.ViewportSizeChanged);
            }

            if (newViewport != null)
            {
                newViewport.SizeChanged += new SizeChangedEventHandler(this.ViewportSizeChanged);
            }
        }

        /// <summary>
        /// Viewports the size changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void ViewportSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.CalculateMatrix();
            this.OnChanged();
        }
    }
}
