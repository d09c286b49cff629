/*
 * Places a single 3-D point in the scene as the anchor for 2-D UIElement content, and tracks where
 * that point lands after transformation. Each Position change, including the first one in the
 * constructor, rebuilds positionVertex and sets DoVertexStage. The next RunVertexStage then
 * transforms that vertex through the model's own Transform, the outer transforms and the screen
 * transform, and clears the flag. ScreenPosition and TransformedWorld read the last transformed
 * result. The model gives no triangles and reports empty bounds, so it is not drawn as geometry;
 * ContainerUIElement3D collects these models from its ModelVisual3D children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Represents a model that can contain 2D content.
    /// </summary>
    public class ContentModel3D : Model3D
    {
        #region Constructors

        /// <summary>
        /// 	Initializes a new instance of the ContentModel3D class.
        /// </summary>
        public ContentModel3D()
        {
            // Builds positionVertex from the default Position (the origin), so the vertex exists
            // before any property is set, and marks the vertex stage as pending.
            PositionChanged();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Has no mesh. Callers such as UIElement3D.GetTriangles check for null and add nothing for
        /// this model.
        /// </summary>
        internal override List<TrianglePrimitive> GetTriangles(Visual3D visual)
        {
            return null;
        }
        #endregion

        #region Virtual Methods

        /// <summary>
        /// Runs the vertex stage of the content model.
        /// </summary>
        /// <param name="cameraTransform"> 	The camera transform.
        /// </param><param name="externalTransform"> 	The external transform.
        /// </param><param name="ndcToScreenTransform"> 	The NDC to screen transform.
        /// </param><param name="forceVertexStage"> 	The force vertex stage.
        /// </param><param name="rebuildBSP"> 	The rebuild BSP.
        /// </param>
        internal override void RunVertexStage(Matrix3D cameraTransform, Matrix3D externalTransform, Matrix3D ndcToScreenTransform, bool forceVertexStage, bool rebuildBSP)
        {
            // Skips the work unless the position changed since the last pass or the parent forces
            // every model to recompute.
            if (DoVertexStage || forceVertexStage)
            {
                // A missing Transform counts as identity. The local matrix is multiplied first, so
                // it applies before the parent's external transform.
                Matrix3D currentExternalMatrix = Transform == null ? Matrix3D.Identity : Transform.Value;
                Matrix3D newExternalMatrix = currentExternalMatrix * externalTransform;
                // Only the single anchor vertex is transformed. Identity is passed as the last
                // matrix, where GeometryModel3D passes the inverse of its combined external
                // matrix.
                positionVertex.Transform(cameraTransform, newExternalMatrix, ndcToScreenTransform, Matrix3D.Identity);

                // Cleared so that later passes with an unchanged position and no force reuse the
                // stored result.
                DoVertexStage = false;
            }
        }

        #endregion

        #region Dependency Property Support

        /// <summary>
        /// Content has no change callback, so swapping the UIElement does not mark the vertex stage
        /// as pending.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"), 
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Content dependency property. ")]
        public static readonly DependencyProperty ContentProperty = Freezable.Register("Content", typeof(UIElement), typeof(ContentModel3D), new PropertyMetadata(null, null));

        /// <summary>
        /// Gets or sets the 2D content represented by this model.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets the 2D content represented by this model. This is a dependency property.")]
        public UIElement Content
        {
            get
            {
                return (UIElement)GetValue(ContentProperty);
            }
            set
            {
                SetValue(ContentProperty, value);
            }
        }
        /// <summary>
        /// Defaults to the origin. Its callback rebuilds the anchor vertex whenever the position
        /// changes.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"), 
        System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
        [System.ComponentModel.Description("Identifies the Position dependency property. ")]
        public static readonly DependencyProperty PositionProperty = Freezable.Register("Position",
            typeof(Point3D), 
            typeof(ContentModel3D),
            new PropertyMetadata(new Point3D(), PositionChangedHandler));
        /// <summary>
        /// Gets or sets position of 3D content.
        /// </summary>
        [System.ComponentModel.Description("Gets or sets position of the model in the 3D space. This is a dependency property.")]
        public Point3D Position
        {
            get
            {
                return (Point3D)GetValue(PositionProperty);
            }
            set { SetValue(PositionProperty, value); }
        }

    /// <summary>
    /// Stored with a default of (-0.5, -0.5) and no change callback, so changing it does not
    /// trigger a vertex stage.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"),
    System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "Dornezo"),
    System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1707:IdentifiersShouldNotContainUnderscores", Justification = "Dependency property names MUST avoid this convention.")]
    [System.ComponentModel.Description("Identifies the Position dependency property. ")]
    public static readonly DependencyProperty Alignment2DProperty = Freezable.Register("Alignment2D",
        typeof(Point),
        typeof(ContentModel3D),
        new PropertyMetadata(new Point(-0.5, -0.5)));
    /// <summary>
    /// Gets or sets the alignment of the content relative to its 2D position.
    /// </summary>
    [System.ComponentModel.Description("Gets or sets position of the Content Model relative to the 2D position on the canvas.")]
    public  Point Alignment2D
    {
        get
        {
            return (Point)GetValue(Alignment2DProperty);
        }
        set { SetValue(Alignment2DProperty, value); }
    }
    /// <summary>
    /// Gets rectangle.
    /// </summary>
    public override Rect3D Bounds { get { return Rect3D.Empty; } }

    /// <summary>
    /// Anchor vertex with normal (0, 0, 1). It is replaced, not edited, on every Position change,
    /// so until the next vertex stage it holds an untransformed vertex.
    /// </summary>
    private Vertex positionVertex;

    /// <summary>
    /// Position changed callback.
    /// </summary>
    /// <param name="source">Source of event.</param>
    /// <param name="eventArgs">Data on the type of event.</param>
    [System.ComponentModel.Description("Position property changed callback.")]
    private static void PositionChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
    {
        // The cast guards against the callback being raised for another type. The change is
        // forwarded to Freezable.PropertyChangedHandler in either case.
        ContentModel3D contentModel = source as ContentModel3D;
        if (contentModel != null)
        {
            contentModel.PositionChanged();
        }
        Freezable.PropertyChangedHandler(source, eventArgs);
    }
    #endregion

        #region Methods
        /// <summary>
        /// Creates a fresh vertex from the current Position rather than updating the old one, then
        /// flags the vertex stage so the next RunVertexStage transforms it.
        /// </summary>
        private void PositionChanged()
        {
            positionVertex = new Vertex(Position, new Vector3D(0, 0, 1));
            DoVertexStage = true;
        }

        /// <summary>
        /// Returns X and Y of the vertex's TransformedWorld as last computed by RunVertexStage.
        /// Between a Position change and the next vertex stage, this reads the new vertex before it
        /// has been transformed.
        /// </summary>
        internal System.Windows.Point ScreenPosition
        {
            get
            {
                return new System.Windows.Point(this.positionVertex.TransformedWorld.X, this.positionVertex.TransformedWorld.Y);
            }
        }

        /// <summary>
        /// Exposes TransformedWorldNoScreen of the same vertex, with the same dependence on the
        /// last vertex stage.
        /// </summary>
        internal Point3D TransformedWorld
        {
            get
            {
                return this.positionVertex.TransformedWorldNoScreen;
            }
        }
        #endregion
    }
}
