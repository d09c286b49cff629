/*
 * Abstract mesh base that exposes Bounds plus the vertex and triangle lists which GeometryModel3D
 * transforms and prepares. GeometryModel3D also sets GenerateVertexBuffer during its vertex stage.
 */
using System.Collections.Generic;
using System.Windows;
namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Represents an abstract base class for Meshes.
    /// </summary>
    public abstract class Geometry3D : Freezable
    {
        #region Dependency Property AffectsParentRender
        public abstract Rect3D Bounds { get; }

        internal abstract bool GenerateVertexBuffer { get; set; }
        internal abstract List<TrianglePrimitive> Triangles { get; }
        internal abstract List<Vertex> Vertices { get; }
        internal abstract List<Vertex> VertexBuffer { get; }
        #endregion
    }
}
