using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;



namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Class for Model3D objects.
    /// </summary>
    public abstract class Model3D : Freezable
    {
        private double seamSmoothing;
        public double SeamSmoothing
        {
            get { return seamSmoothing; }
            set { seamSmoothing = value; }
        }

        bool runTriangleStage = true;

        protected bool RunTriangleStage
        {
            get { return this.runTriangleStage; }
            set { this.runTriangleStage = value; }
        }

        bool performVertexStage = true;

        protected bool DoVertexStage
        {
            get { return this.performVertexStage; }
            set { this.performVertexStage = value; }
        }

        /// <summary>Identifies the IsLightingEnabled dependency property.</summary>
        public static readonly DependencyProperty IsLightingEnabledProperty =
            Register("IsLightingEnabled", typeof(bool), typeof(Model3D),
                new PropertyMetadata(true, TransformChangedHandler));

        /// <summary>
        /// Gets or sets value which indicates whether lighting stage should be performed on this model.
        /// </summary>
        public bool IsLightingEnabled
        {
            get { return (bool)GetValue(IsLightingEnabledProperty); }
            set { SetValue(IsLightingEnabledProperty, value); }
        }


        /// <summary>Identifies the Transform dependency property.</summary>
        public static readonly DependencyProperty TransformProperty =
            Freezable.Register("Transform", typeof(Transform3D), typeof(Model3D),
                new PropertyMetadata(null, TransformChangedHandler));

        /// <summary>
        /// Gets or sets the Transform3D set on the model. This is a dependency property.
        /// </summary>
        public Transform3D Transform
        {
            get { return (Transform3D)GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }

        /// <summary>
        /// Gets the extents for the bounds of this model.
        /// </summary>
        public abstract Rect3D Bounds { get; }

        internal abstract List<TrianglePrimitive> GetTriangles(Visual3D visual);

        internal abstract void RunVertexStage(Matrix3D cameraTransform, Matrix3D externalTransform, Matrix3D ndcToScreenTransform, bool forceVertexStage, bool rebuildBSP);

        internal virtual void ClearModel3D()
        {
        }

        /// <summary>
        /// Transform property changed callback.
        /// </summary>
        protected static void TransformChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            Model3D model3d = source as Model3D;
            if (model3d != null)
            {
                Transform3D oldT = eventArgs.OldValue as Transform3D;
                if (oldT != null)
                    oldT.Changed -= model3d.TransformChanged;

                Transform3D newT = eventArgs.NewValue as Transform3D;
                if (newT != null)
                    newT.Changed += model3d.TransformChanged;

                model3d.OnChildObjectChanged(oldT, newT);
                model3d.TransformChanged(model3d, EventArgs.Empty);
            }

            PropertyChangedHandler(source, eventArgs);
        }

        /// <summary>
        /// Constructor for Model3D.
        /// </summary>
        protected Model3D() { }

        private void TransformChanged(object sender, EventArgs e)
        {
            DoVertexStage = true;
        }
    }
}
