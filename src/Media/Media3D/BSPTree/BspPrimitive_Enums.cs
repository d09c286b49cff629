/*
 * Classifies points, or primitives with added Spanning and Unknown cases, against a plane.
 */
namespace Dornezo.Windows.Media.Media3D.BSPTree
{
    internal enum PointPlaneLocation
    {
        Behind,
        Coinciding,
        Infront
    };

    internal enum PrimitiveLocation
    {
        Behind,
        Coinciding,
        Infront,
        Spanning,
        Unknown
    }
}
