using System;
using System.Windows;
using System.Windows.Media;
using Dornezo.Windows.Media.Media3D;
using System.Collections.Generic;

using Dornezo.Windows.Media;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
	/// <summary>
	/// Defines the base class for all 3-D visual content.
    /// This may be used for user-defined scene graphs.
	/// </summary>
    public abstract class Visual3D : Freezable
    {
        /// <summary>Identifies the Transform dependency property. 
        /// </summary>
        public static readonly DependencyProperty TransformProperty =
            Freezable.Register("Transform", typeof(Transform3D), typeof(Visual3D),
            new PropertyMetadata(null, new PropertyChangedCallback(TransformChangedHandler)));

        protected bool ForceLightTransform { get; set; }
        
        protected bool ForceRunVertexStage { get; set; }
        
        /// <summary>
        /// Gets or sets the transformation that is applied to the 3-D object.
        /// </summary>
        public Transform3D Transform
        {
            get { return (Transform3D)GetValue(TransformProperty); }
            set { SetValue(TransformProperty, value); }
        }


        /// <summary>
        /// Gets the number of Visual3D child elements within this element.
        /// </summary>
        protected virtual int Visual3DChildrenCount { get { return 0; } }

        /// <summary>
        /// Gets or sets the Model3D object to render.
        /// </summary>
        protected Model3D Visual3DModel { get; set; }

        internal abstract List<ContentModel3D> GetContentModels();

        internal virtual void ClearVisual3D()
        {
            if (Visual3DModel != null)
            {
                Visual3DModel.ClearModel3D();
                Visual3DModel = null;
            }
        }

        internal abstract List<Light> GetLights(List<Light> parentLights);

        internal abstract List<TrianglePrimitive> GetTriangles();
        
        internal abstract void RunLightingStage
            (List<Light> lights, List<TrianglePrimitive> bspBuffer, bool transformLight, Matrix3D cameraTransform, Matrix3D externalTransformMatrix3D);
        
        internal abstract void RunVertexStage(Matrix3D cameraTransform, Matrix3D externalTransform, Matrix3D ndcToScreenTransform, bool forceVertexStage, bool rebuildBSP);

        /// <summary>Transform property changed callback. 
        /// </summary>
        protected static void TransformChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            Visual3D visual3d = source as Visual3D;
            if (visual3d != null)
            {
                Transform3D oldT = eventArgs.OldValue as Transform3D;
                if (oldT != null)
                    oldT.Changed -= visual3d.TransformChanged;

                Transform3D newT = eventArgs.NewValue as Transform3D;
                if (newT != null)
                    newT.Changed += visual3d.TransformChanged;

                visual3d.OnChildObjectChanged(oldT, newT);
                visual3d.TransformChanged(visual3d, null);
            }

            PropertyChangedHandler(source, eventArgs);
        }

        /// <summary>
        /// Gets the Visual3D child by index.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected virtual Visual3D GetVisual3DChild(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        private void TransformChanged(object sender, EventArgs e)
        {
            ForceRunVertexStage = true;
            ForceLightTransform = true;
        }
    }
}
