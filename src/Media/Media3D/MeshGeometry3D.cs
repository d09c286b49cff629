using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Triangle primitive for building a 3-D shape: positions, optional normals and texture
    /// coordinates, and the indices that join the positions into triangles.
    /// </summary>
    public class MeshGeometry3D : Geometry3D
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the MeshGeometry3D class with empty collections.
        /// </summary>
        public MeshGeometry3D()
        {
            Positions = new Point3DCollection();
            Normals = new Vector3DCollection();
            TriangleIndices = new Int32Collection();
            TextureCoordinates = new PointCollection();
        }

        #endregion

        #region Dependency Property Support

        /// <summary>Identifies the Positions dependency property.
        /// </summary>
        public static readonly DependencyProperty PositionsProperty =
            Freezable.Register("Positions", typeof(Point3DCollection), typeof(MeshGeometry3D),
            new PropertyMetadata(null, MeshPropertyChangedHandler));

        /// <summary>Identifies the Normals dependency property.
        /// </summary>
        public static readonly DependencyProperty NormalsProperty =
            Freezable.Register("Normals", typeof(Vector3DCollection), typeof(MeshGeometry3D),
            new PropertyMetadata(null, MeshPropertyChangedHandler));

        /// <summary>Identifies the TriangleIndices dependency property.
        /// </summary>
        public static readonly DependencyProperty TriangleIndicesProperty =
            Freezable.Register("TriangleIndices", typeof(Int32Collection), typeof(MeshGeometry3D),
            new PropertyMetadata(null, MeshPropertyChangedHandler));

        /// <summary>Identifies the TextureCoordinates dependency property.
        /// </summary>
        public static readonly DependencyProperty TextureCoordinatesProperty =
            Freezable.Register("TextureCoordinates", typeof(PointCollection), typeof(MeshGeometry3D),
            new PropertyMetadata(null, MeshPropertyChangedHandler));

        /// <summary>
        /// Gets or sets the vertex positions. This is a dependency property.
        /// </summary>
        public Point3DCollection Positions
        {
            get { return (Point3DCollection)GetValue(PositionsProperty); }
            set { SetValue(PositionsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vertex normals. This is a dependency property.
        /// </summary>
        public Vector3DCollection Normals
        {
            get { return (Vector3DCollection)GetValue(NormalsProperty); }
            set { SetValue(NormalsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the triangle indices; when empty, every three positions form a triangle.
        /// This is a dependency property.
        /// </summary>
        public Int32Collection TriangleIndices
        {
            get { return (Int32Collection)GetValue(TriangleIndicesProperty); }
            set { SetValue(TriangleIndicesProperty, value); }
        }

        /// <summary>
        /// Gets or sets the texture coordinates, in 0..1. This is a dependency property.
        /// </summary>
        public PointCollection TextureCoordinates
        {
            get { return (PointCollection)GetValue(TextureCoordinatesProperty); }
            set { SetValue(TextureCoordinatesProperty, value); }
        }

        /// <summary>
        /// Property changed callback of the four collections: forwards the new collection's changes.
        /// </summary>
        private static void MeshPropertyChangedHandler(DependencyObject source, DependencyPropertyChangedEventArgs eventArgs)
        {
            MeshGeometry3D mesh = source as MeshGeometry3D;
            if (mesh != null)
            {
                mesh.OnChildObjectChanged(eventArgs.OldValue as Freezable, eventArgs.NewValue as Freezable);

                PointCollection oldPoints = eventArgs.OldValue as PointCollection;
                if (oldPoints != null)
                    oldPoints.Changed -= mesh.TextureCoordinatesChanged;

                PointCollection newPoints = eventArgs.NewValue as PointCollection;
                if (newPoints != null)
                    newPoints.Changed += mesh.TextureCoordinatesChanged;
            }

            PropertyChangedHandler(source, eventArgs);
        }

        #endregion

        #region Geometry3D

        /// <summary>
        /// Gets the box that holds all positions.
        /// </summary>
        public override Rect3D Bounds
        {
            get
            {
                Rect3D bounds = Rect3D.Empty;
                foreach (Point3D position in Positions)
                {
                    bounds.Union(position);
                }
                return bounds;
            }
        }

        /// <summary>
        /// Gets or sets whether VertexBuffer must be refilled from Vertices on its next read.
        /// </summary>
        internal override bool GenerateVertexBuffer { get; set; }

        /// <summary>
        /// Gets the triangles, built once from the index triples (or from every three positions).
        /// </summary>
        internal override List<TrianglePrimitive> Triangles
        {
            get
            {
                if (triangles == null)
                {
                    List<Vertex> meshVertices = Vertices;
                    List<TrianglePrimitive> newTriangles = new List<TrianglePrimitive>();
                    if (TriangleIndices.Count == 0)
                    {
                        for (int i = 0; i + 2 < meshVertices.Count; i += 3)
                        {
                            newTriangles.Add(new TrianglePrimitive(this, i, i + 1, i + 2));
                        }
                    }
                    else
                    {
                        for (int i = 0; i + 2 < TriangleIndices.Count; i += 3)
                        {
                            newTriangles.Add(new TrianglePrimitive(this, TriangleIndices[i], TriangleIndices[i + 1], TriangleIndices[i + 2]));
                        }
                    }
                    triangles = newTriangles;
                }
                return triangles;
            }
        }

        /// <summary>
        /// Gets the vertices, built once: one per position, with its normal or, without one, the
        /// empty (zero) normal that the triangle replaces by its plane normal.
        /// </summary>
        internal override List<Vertex> Vertices
        {
            get
            {
                if (vertices == null)
                {
                    vertices = new List<Vertex>(Positions.Count);
                    for (int i = 0; i < Positions.Count; i++)
                    {
                        vertices.Add(new Vertex(Positions[i], i < Normals.Count ? Normals[i] : new Vector3D()));
                    }
                }
                return vertices;
            }
        }

        /// <summary>
        /// Gets the vertices the vertex stage transforms: the mesh vertices plus those that BSP
        /// splits add. Refilled with the mesh vertices when GenerateVertexBuffer is set.
        /// </summary>
        internal override List<Vertex> VertexBuffer
        {
            get
            {
                if (GenerateVertexBuffer)
                {
                    vertexBuffer.Clear();
                    vertexBuffer.AddRange(Vertices);
                    GenerateVertexBuffer = false;
                }
                return vertexBuffer;
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Gets the texture coordinate of a vertex, or a default point for a vertex that has none
        /// (such as those that BSP splits add).
        /// </summary>
        /// <param name="index">Index of the vertex.</param>
        internal Point GetNormalizedTexturePoint(int index)
        {
            if (index < TextureCoordinates.Count)
            {
                return TextureCoordinates[index];
            }
            return new Point();
        }

        /// <summary>
        /// Drops the cached vertices and triangles, then raises Changed.
        /// </summary>
        protected override void OnChanged()
        {
            vertices = null;
            triangles = null;
            vertexBuffer.Clear();
            base.OnChanged();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Texture coordinates changed handler.
        /// </summary>
        private void TextureCoordinatesChanged(object sender, EventArgs e)
        {
            OnChanged();
        }

        #endregion

        #region Data

        /// <summary>
        /// Cached vertices.
        /// </summary>
        private List<Vertex> vertices;

        /// <summary>
        /// Cached triangles.
        /// </summary>
        private List<TrianglePrimitive> triangles;

        /// <summary>
        /// Vertices of the vertex stage.
        /// </summary>
        private readonly List<Vertex> vertexBuffer = new List<Vertex>();

        #endregion
    }
}
