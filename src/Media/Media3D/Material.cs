/*
 * Abstract material base with three hooks. ApplyLighting shades a normal from the lights,
 * CreateBrush builds a triangle's brush, and FillTriangle applies it, which is how DiffuseMaterial
 * chains them.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    /// <summary>
    /// Base class for materials.
    /// </summary>
    public abstract class Material : Freezable
    {
        internal abstract Brush ApplyLighting(Vector3D normal, List<Light> lights);
        internal abstract Brush CreateBrush(TrianglePrimitive triangle, GeometryModel3D model, List<Light> lights);
        internal abstract void FillTriangle(TrianglePrimitive triangle, GeometryModel3D model, List<Light> lights);
    }
}
