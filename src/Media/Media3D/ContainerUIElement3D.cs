using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Markup;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Represents a lightweight 3-D element. This acts as a container for child Visual3D elements and derives from UIElement3D.
    /// </summary>
    [ContentProperty("Children")]
    public class ContainerUIElement3D : UIElement3D
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the ContainerUIElement3D class.
            /// </summary>
            public ContainerUIElement3D()
            {
                children = new Visual3DCollection(this);
            }
        #endregion

            #region Protected methods

            /// <summary>
            /// Gets the number of child elements for the Visual3D object.
            /// </summary>
            [Description("Gets the number of child elements for the Visual3D object.")]
            protected override int Visual3DChildrenCount
            {
                get
                {
                    return children.Count;
                }
            }

            /// <summary>
            /// Internal method. Takes the ContentModel3D content of each ModelVisual3D child, then calls GetContentModels on each child and appends the returned List collection.
            /// </summary>
            /// <returns>Content Models.</returns>
            internal override List<ContentModel3D> GetContentModels()
            {
                List<ContentModel3D> models = new List<ContentModel3D>();
                foreach (Visual3D vModel in Children)
                {
                    ModelVisual3D modelVisual = vModel as ModelVisual3D;
                    if (modelVisual != null && modelVisual.Content is ContentModel3D)
                        models.Add((ContentModel3D)modelVisual.Content);
                    List<ContentModel3D> cModel = vModel.GetContentModels();
                    if (cModel != null)
                        models.AddRange(cModel);
                }
                return models;
            }

            /// <summary>
            /// Internal method. Passes the parent lights through.
            /// </summary>
            /// <param name="parentLights">Lights.</param>
            /// <returns>The parent lights.</returns>
            internal override List<Light> GetLights(List<Light> parentLights)
            {
                return parentLights;
            }

            /// <summary>
            /// Internal method. Calls GetTriangles on each child of this object and appends the returned List collection.
            /// </summary>
            /// <returns>All triangles in the scene.</returns>
            internal override List<Media3D.TrianglePrimitive> GetTriangles()
            {

            List<Media3D.TrianglePrimitive> triangles = new List<Media3D.TrianglePrimitive>();
            if (Visibility != System.Windows.Visibility.Visible) return triangles;
            foreach (Visual3D item in Children)
                {
                    List<Media3D.TrianglePrimitive> tri = item.GetTriangles();
                    triangles.AddRange(tri);
                }
                return triangles;
            }

        /// <summary>
        /// Runs a lighting stage on each visual child that has one so that get a chance to do
        /// any processing required prior to rendering ...
        /// </summary>
        /// <param name="lights">Lights to use when rendering.</param>
        /// <param name="bspBuffer">BSP buffer of triangles.</param>
        /// <param name="transformLight">Transform the lights.</param>
        /// <param name="cameraTransform">Camera transformation.</param>
        /// <param name="externalTransformMatrix3D">External transformation.</param>
        internal override void RunLightingStage(List<Light> lights,
            List<Media3D.TrianglePrimitive> bspBuffer, bool transformLight,
            Matrix3D cameraTransform,
            Matrix3D externalTransformMatrix3D)
        {
            if (Visibility != System.Windows.Visibility.Visible) return;
            List<Light> childLights = GetLights(lights);
            Matrix3D currentExternalMatrix = Transform == null ? Matrix3D.Identity : Transform.Value;
            Matrix3D newExternalMatrix = currentExternalMatrix * externalTransformMatrix3D;
            int count = lights.Count;
            for (int i = count; i < childLights.Count; i++)
            {
                Light light = childLights[i];
                light.TransformParameters(cameraTransform, newExternalMatrix);
            }

            foreach (Visual3D item in Children)
            {
                item.RunLightingStage(childLights, bspBuffer, transformLight, cameraTransform, newExternalMatrix);
            }
        }

        /// <summary>
        /// Run the vertex controller on each child that has one.
        /// </summary>
        /// <param name="cameraTransform">Camera transformation.</param>
        /// <param name="externalTransform">Child transform.</param>
        /// <param name="ndcToScreenTransform">Screen into Normalized Device Coordinates.</param>
        /// <param name="forceVertexStage">Force the vertex transform.</param>
        /// <param name="rebuildBSP">Rebuild the BSP buffer.</param>
        internal override void RunVertexStage(Matrix3D cameraTransform,
            Matrix3D externalTransform, Matrix3D ndcToScreenTransform,
            bool forceVertexStage, bool rebuildBSP)
        {
            if (Visibility != System.Windows.Visibility.Visible) return;
            Matrix3D currentExternalMatrix = Transform == null ? Matrix3D.Identity : Transform.Value;
            Matrix3D newExternalMatrix = currentExternalMatrix * externalTransform;
            forceVertexStage = forceVertexStage || ForceRunVertexStage;
            foreach (Visual3D item in Children)
            {
                item.RunVertexStage(cameraTransform, newExternalMatrix, ndcToScreenTransform, forceVertexStage, rebuildBSP);
            }
        }

        protected override Visual3D GetVisual3DChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Finds the object with the given name among the child objects and then among the Children, recursively.
        /// </summary>
        /// <param name="name">Name of the object.</param>
        /// <returns>The object with the given name, or null if there is none.</returns>
        public override object FindName(string name)
        {
            object target = base.FindName(name);
            foreach (Visual3D child in children)
            {
                if (target != null) break;
                target = child.Name == name ? child : child.FindName(name);
            }
            return target;
        }

        #endregion

            #region Data

            /// <summary>
            /// Holds child elements.
            /// </summary>
            private readonly Dornezo.Windows.Media.Media3D.Visual3DCollection children;
        #endregion

            #region Public Properties
            /// <summary>
            /// Gets the child elements of an element.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
             Description("Gets a Visual3DCollection of child elements of this ContainerUIElement3D object.")]
            public Visual3DCollection Children
            {
                get
                {
                    return children;
                }
            }

            #endregion

        /// <summary>
        /// Learning that we have a new child
        /// </summary>
        protected override void OnAncestor3DChanging(ITreeNode3D target, ITreeNode3D newParent)
        {
            ((ITreeElement3D)children).Ancestor3DChanging(target, newParent);
        }

        protected override void OnAncestor3DChanged(ITreeNode3D target, ITreeNode3D oldParent)
        {
            ((ITreeElement3D)children).Ancestor3DChanged(target, oldParent);
        }
    }
}
