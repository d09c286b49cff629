/*
 * Rotations supply a matrix that rotates about a given center point.
 */
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    public abstract class Rotation3D : Freezable
    {
        internal abstract Matrix3D GetMatrix(Point3D center);
    }
}
