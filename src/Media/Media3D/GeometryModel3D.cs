/*
 * Binds a mesh to front and back materials and drives the per-model part of the render passes.
 * Setting Geometry, Material or BackMaterial moves the Changed subscription from the old object to
 * the new one, so edits inside them also set DoVertexStage. When that flag or the force flag is
 * set, RunVertexStage transforms the mesh vertices, stamps Material on vertices that are not
 * culled, and sets RunTriangleStage. The next GetTriangles then prepares each triangle once and
 * clears that flag. ClearModel3D resets the triangles and drops the geometry.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Represents a geometry model description in a three-dimensional space.
    /// </summary>
    public class GeometryModel3D : Model3D
    {
        #region Constructors

        /// <summary>
        /// Create GeometryModel3D wth null geometry and material.
        /// </summary>
        public GeometryModel3D()
        {
        }

        /// <summary>
        /// Create GeometryModel3D wth specified geometry and material.
        /// </summary>
        /// <param name="geometry">Mesh geometry.</param>
        /// <param name="material">Material applied to the model.</param>
        public GeometryModel3D(Geometry3D geometry, Material material)
        {
            // Set through the properties so the change handlers subscribe to the new objects.
            Geometry = geometry;
            Material = material;
        }

        #endregion

        #region Bounds
        /// <summary>
        /// Gets the transformed bounds of the geometry.
        /// </summary>
        public override Rect3D Bounds
        {
            get
            {
                // Without a mesh, the model has no extent.
                if (Geometry == null)
                {
                    return Rect3D.Empty;
                }
                // A missing Transform counts as identity. The geometry's bounds are transformed by
                // this model's own Transform only, not by any parent transform.
                Transform3D transform = Transform ?? Transform3D.Identity;
                return transform.TransformBounds(Geometry.Bounds);
            }
        }
        #endregion

        #region Dependency Property Support


        /// <summary>
        /// Identifies the <see cref="BackMaterial"/> dependency property.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the BackMaterial dependency property. ")]
        public static readonly DependencyProperty BackMaterialProperty = Freezable.Register("BackMaterial", typeof(Material), typeof(GeometryModel3D), new PropertyMetadata(null, MaterialChangedHandler));

        /// <summary>
        /// Gets or sets the material coating the interior surface of the model.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the Material to be applied to the back of a Model3D. This is a dependency property.")]
        public Material BackMaterial
        {
            get
            {
                return (Material)GetValue(BackMaterialProperty);
            }
            set
            {
                SetValue(BackMaterialProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="Geometry"/> dependency property.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Geometry dependency property. ")]
        public static readonly DependencyProperty GeometryProperty = Freezable.Register("Geometry", typeof(Geometry3D), typeof(GeometryModel3D), new PropertyMetadata(null, GeometryChangedHandler));

        /// <summary>
        /// Gets or sets the model geometry.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the geometry of a GeometryModel3D. This is a dependency property.")]
        public Geometry3D Geometry
        {
            get
            {
                return (Geometry3D)GetValue(GeometryProperty);
            }
            set
            {
                SetValue(GeometryProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="Material"/> dependency property.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Material dependency property. ")]
        public static readonly DependencyProperty MaterialProperty = Freezable.Register("Material", typeof(Material), typeof(GeometryModel3D), new PropertyMetadata(null, MaterialChangedHandler));

                /// <summary>
        /// Gets or sets the material coating the exterior surface of the model.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the Material of a GeometryModel3D This is a dependency property.")]
        public Material Material
        {
            get
            {
                return (Material)GetValue(MaterialProperty);
            }
            set
            {
                SetValue(MaterialProperty, value);
            }
        }

        /// <summary>
        /// Geometry property changed callback.
        /// </summary>
        /// <param name="source">Source of notification.</param>
        /// <param name="eventArgs">Notification parameters.</param>
        [System.ComponentModel.Description("Geometry property changed callback.")]
        protected static void GeometryChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Hooks the new geometry, marks the vertex stage as pending, then forwards the change
            // to Freezable.PropertyChangedHandler.
            GeometryModel3D geometryModel = source as GeometryModel3D;
            if (geometryModel != null)
            {
                // Unsubscribes the old geometry so its later edits no longer affect this model,
                // and subscribes the new one.
                geometryModel.OnGeometryChanged(eventArgs.OldValue as Geometry3D, eventArgs.NewValue as Geometry3D);
                geometryModel.GeometryChanged(geometryModel, EventArgs.Empty);
            }
            Freezable.PropertyChangedHandler(source, eventArgs);
        }

        /// <summary>
        /// Material or BackMaterial property changed callback.
        /// </summary>
        /// <param name="source">Source of notification.</param>
        /// <param name="eventArgs">Notification parameters.</param>
        [System.ComponentModel.Description("Material or BackMaterial property changed callback.")]
        protected static void MaterialChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            // Shared by Material and BackMaterial, so changing either one resubscribes and marks
            // the vertex stage as pending.
            GeometryModel3D geomModel = source as GeometryModel3D;
            if (geomModel != null)
            {
                geomModel.OnMaterialChanged(eventArgs.OldValue as Material, eventArgs.NewValue as Material);
                geomModel.MaterialChanged(geomModel, EventArgs.Empty);
            }
            Freezable.PropertyChangedHandler(source, eventArgs);
        }

        #endregion

        #region Gets the model in triangle mesh form ...
        /// <summary>
        /// Gets triangles from Geometry
        /// </summary>
        internal override List<TrianglePrimitive> GetTriangles(Visual3D visual)
        {
            // Returns the list that Geometry.Triangles gives, or null when there is no geometry.
            List<TrianglePrimitive> triangles = null;
            if (Geometry != null)
            {
                triangles = Geometry.Triangles;
                // Set by RunVertexStage. Because the flag is cleared after the loop,
                // PrepareForScreen runs once per vertex stage rather than on every call.
                if (RunTriangleStage)
                {
                    foreach (TrianglePrimitive item in triangles)
                    {
                        item.PrepareForScreen(this, visual);
                    }
                    RunTriangleStage = false;
                }
            }
            return triangles;
        }
        #endregion

        #region Clear Geometry
        /// <summary>
        /// 	Clears the model.
        /// </summary>
        internal override void ClearModel3D()
        {
            base.ClearModel3D();
            // The triangles are reset before Geometry is cleared because the list is reached
            // through Geometry. Setting Geometry to null then runs GeometryChangedHandler, which
            // unsubscribes from the old mesh.
            if (Geometry != null)
            {
                foreach (TrianglePrimitive primitive in Geometry.Triangles)
                    primitive.Reset();
                //clear reference
                Geometry = null;

            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Run the vertex stage ...
        /// </summary>
        ///<param name="cameraTransform"> 	The camera transform.
        /// </param><param name="externalTransform"> 	The external transform.
        /// </param><param name="ndcToScreenTransform"> 	The NDC to screen transform.
        /// </param><param name="forceVertexStage"> 	The force vertex stage.
        /// </param><param name="rebuildBSP"> 	The rebuild BSP.
        /// </param>
        internal override void RunVertexStage(
            Matrix3D cameraTransform, Matrix3D externalTransform, 
            Matrix3D ndcToScreenTransform, bool forceVertexStage, bool rebuildBSP)
        {
            // Runs only when something changed or the parent forces it, and never without
            // geometry.
            if ((DoVertexStage || forceVertexStage) && Geometry != null)
            {
                // Once GenerateVertexBuffer is true it stays true; otherwise it takes the value of
                // rebuildBSP. For example, false with rebuildBSP true becomes true, and true with
                // rebuildBSP false stays true.
                Geometry.GenerateVertexBuffer = Geometry.GenerateVertexBuffer ? true : rebuildBSP;
                // Uses VertexBuffer when it exists, is not empty and no rebuild is requested;
                // otherwise it uses the base Vertices list.
                List<Vertex> verticies = (Geometry.VertexBuffer != null) &&
                    (Geometry.VertexBuffer.Count != 0) && !rebuildBSP ? Geometry.VertexBuffer : Geometry.Vertices;
                // The local Transform (identity when null) is combined with the external matrix,
                // with the local matrix first.
                Matrix3D currentExternalMatrix = Transform == null ? Matrix3D.Identity : Transform.Value;
                Matrix3D newExternalMatrix = currentExternalMatrix * externalTransform;
                // The inverse of the combined matrix is passed to each vertex together with the
                // combined matrix itself.
                Matrix3D inverseExternalMatrix = newExternalMatrix;
                inverseExternalMatrix.Invert();

                foreach (Vertex vertex in verticies)
                {
                    vertex.Transform(cameraTransform, newExternalMatrix, ndcToScreenTransform, inverseExternalMatrix);
                    // Culled vertices keep whatever Material they had, and only the others get the
                    // front Material. BackMaterial is not assigned here.
                    if (!vertex.IsCulled)
                    {
                        vertex.Material = this.Material;
                    }
                }
                // Tells the next GetTriangles call to run PrepareForScreen on every triangle.
                RunTriangleStage = true;
                DoVertexStage = false;
            }
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Both Changed handlers only mark the vertex stage as pending; the work happens on the
        /// next RunVertexStage.
        /// </summary>
        private void GeometryChanged(object sender, EventArgs e)
        {
            DoVertexStage = true;
        }
        private void MaterialChanged(object sender, EventArgs e)
        {
            DoVertexStage = true;
        }
        private void OnGeometryChanged(Geometry3D oldGeometry, Geometry3D newGeometry)
        {
            if (oldGeometry != null)
            {
                oldGeometry.Changed -= GeometryChanged;
            }
            if (newGeometry != null)
            {
                newGeometry.Changed += GeometryChanged;
                // Only a non-null geometry marks the stage here. Setting null relies on the
                // GeometryChanged call that follows in GeometryChangedHandler.
                DoVertexStage = true;
            }
            OnChildObjectChanged(oldGeometry, newGeometry);
        }

        /// <summary>
        /// Unlike OnGeometryChanged, this does not set DoVertexStage itself; MaterialChangedHandler
        /// calls MaterialChanged right afterwards for that.
        /// </summary>
        private void OnMaterialChanged(Material oldMaterial, Material newMaterial)
        {
            if (oldMaterial != null)
            {
                oldMaterial.Changed -= MaterialChanged;
            }
            if (newMaterial != null)
            {
                newMaterial.Changed += MaterialChanged;
            }
            OnChildObjectChanged(oldMaterial, newMaterial);
        }
        #endregion
    }
}
