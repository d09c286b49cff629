using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows
{
    /// <summary>
    /// Represents a lightweight 3-D element. This is a helper class that derives from Visual3DElementBase.
    /// </summary>
    public class UIElement3D : Media.Media3D.Visual3DElementBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the UIElement3D class.
        /// </summary>
        protected UIElement3D()
        {
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Gets triangles for all Model3D in this UIElement3D ...
        /// overriden by ContainerUIElement3D to combine triangles from 
        /// all Children.
        /// </summary>
        internal override List<Media.Media3D.TrianglePrimitive> GetTriangles()
        {
            List<Media.Media3D.TrianglePrimitive> triangles = new List<Media.Media3D.TrianglePrimitive>();
            if (Visibility != Visibility.Visible) return triangles;
            if (Visual3DModel != null)
            {
                List<Media.Media3D.TrianglePrimitive> modelTriangles = Visual3DModel.GetTriangles(this);
                if (modelTriangles != null)
                    triangles.AddRange(modelTriangles);
            }
            return triangles;
        }

        /// <summary>
        /// Gets all the Content Models in this UIElement3D
        /// </summary>
        internal override List<Media.Media3D.ContentModel3D> GetContentModels()
        {
            return null;
        }

        /// <summary>
        /// Gets lights ...
        /// this override just passes the parent lights through.
        /// </summary>
        internal override List<Media.Media3D.Light> GetLights(List<Media.Media3D.Light> parentLights)
        {
            return parentLights;
        }

        /// <summary>
        /// Run the lighting controller ...
        /// Runs the Light controller on the Model3D in this UIElement3D
        /// </summary>
        internal override void RunLightingStage(List<Media.Media3D.Light> lights,
            List<Media.Media3D.TrianglePrimitive> bspBuffer, bool transformLight,
            Matrix3D cameraTransform,
        Matrix3D externalTransformMatrix3D)
        {

            if (Visibility != Visibility.Visible) return;

            List<Media.Media3D.TrianglePrimitive> triangles;
            if (Visual3DModel != null)
            {
                if (bspBuffer == null)
                {
                    triangles = Visual3DModel.GetTriangles(this);
                }
                else
                {
                    triangles = new List<Media.Media3D.TrianglePrimitive>();
                    foreach (Media.Media3D.TrianglePrimitive triangle in bspBuffer)
                    {
                        if (triangle.Visual3D == this)
                        {
                            triangles.Add(triangle);
                        }
                    }
                }

                if (triangles != null)
                {
                    foreach (Media.Media3D.TrianglePrimitive triangle in triangles)
                    {
                        Media.Media3D.GeometryModel3D model = Visual3DModel as Media.Media3D.GeometryModel3D;
                        if (model != null)
                        {
                            triangle.PrepareForScreen(model, this);
                            triangle.Fill(model, lights);
                        }
                    }
                }
            }

            List<Media.Media3D.Light> childLights = GetLights(lights);
            Matrix3D currentExternalMatrix = Transform == null ? Matrix3D.Identity : Transform.Value;
            Matrix3D newExternalMatrix = currentExternalMatrix * externalTransformMatrix3D;

            int count = lights.Count;
            for (int i = count; i < childLights.Count; i++)
            {
                Media.Media3D.Light light = childLights[i];
                light.TransformParameters(cameraTransform, newExternalMatrix);
            }
        }


        /// <summary>
        /// Run the vertex controller on the Model3D if it has one. 
        /// </summary>
        /// <param name="cameraTransform">Camera transformation.</param>
        /// <param name="externalTransform">External transformation.</param>
        /// <param name="ndcToScreenTransform">Screen into Normalized Device Coordinates.</param>
        /// <param name="forceVertexStage">Force the vertex transform.</param>
        /// <param name="rebuildBSP">Rebuild the BSP buffer.</param>
        internal override void RunVertexStage(Matrix3D cameraTransform,
            Matrix3D externalTransform, Matrix3D ndcToScreenTransform,
            bool forceVertexStage, bool rebuildBSP)
        {
            if (Visibility != Visibility.Visible) return;


            OnUpdateModel();

            Matrix3D currentExternalMatrix = Transform == null ? Matrix3D.Identity : Transform.Value;
            Matrix3D newExternalMatrix = currentExternalMatrix * externalTransform;

            forceVertexStage = forceVertexStage || ForceRunVertexStage;
            if (Visual3DModel != null && Visibility == Visibility.Visible)
                Visual3DModel.RunVertexStage(cameraTransform, newExternalMatrix, ndcToScreenTransform, forceVertexStage, rebuildBSP);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Call to invalidate the model.
        /// </summary>
        public void InvalidateModel()
        {
            OnUpdateModel();
        }

        #endregion

        #region Virtual Methods ...
        /// <summary>
        /// Called when model changes, for derived classes to observe the changes.
        /// </summary>
        protected virtual void OnUpdateModel()
        {
        }

        /// <summary>
        /// Called when Visibility changed.
        /// </summary>
        protected virtual void OnVisibilityChanged()
        {
            if (Viewport3D != null) Viewport3D.InvalidateScene();
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Called when the content, the transform or one of their parts changes: forces the vertex
        /// stage and redraws the viewport, then raises Changed.
        /// </summary>
        protected override void OnChanged()
        {
            ForceRunVertexStage = true;
            Viewport3D?.InvalidateScene();
            base.OnChanged();
        }

        /// <summary>
        /// Learning that we have a new child
        /// </summary>
        protected override void OnAncestor3DChanging(Media.Media3D.ITreeNode3D target, Media.Media3D.ITreeNode3D newParent)
        {
        }

        protected override void OnAncestor3DChanged(Media.Media3D.ITreeNode3D target, Media.Media3D.ITreeNode3D oldParent)
        {
        }
        #endregion

        #region Dependency Property Support

        /// <summary>
        /// Identifies the <see cref="Visibility"/> dependency property.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Required for dependency property."), SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo", Justification = "Dornezo is the name."), SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Visibility dependency property.")]
        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register("Visibility", typeof(Visibility), typeof(UIElement3D), new PropertyMetadata(Visibility.Visible, VisibilityChanged));

        /// <summary>
        /// Gets or sets the visibility of the <see cref="UIElement3D"/>.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the visibility of the UIElement3D.")]
        public Visibility Visibility
        {
            get
            {
                return (Visibility)GetValue(VisibilityProperty);
            }
            set
            {
                SetValue(VisibilityProperty, value);
            }
        }

        /// <summary>
        /// Value changed callback ...
        /// </summary>
        private static void VisibilityChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ((UIElement3D)target).OnVisibilityChanged();
        }

        #endregion
    }
}
