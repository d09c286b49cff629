/*
 * Pairs two vertices as the ends of an edge; the constructor's first argument becomes First and
 * the second becomes Second.
 */
namespace Dornezo.Windows.Media.Media3D.BSPTree
{
    /// <summary>
    /// Structure which holds vertices.
    /// </summary>

    class Edge
    {
        public Edge(Vertex vertex1, Vertex vertex2)
        {
            First = vertex1;
            Second = vertex2;
        }

        #region public properties

		public Vertex First { get; set; }

		public Vertex Second { get; set; }

        #endregion public properties
    }
}
