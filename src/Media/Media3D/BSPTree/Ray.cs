/*
 * Holds a ray as an origin and a direction, and finds where it meets a plane.
 */
using System;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D.BSPTree
{
    class Ray
    {
        public Ray(Point3D origin, Vector3D direction)
        {
            Direction = direction;
            Origin = origin;
        }

        public Vector3D Direction { get; set; }

		public Point3D Origin { get; set; }

        public double IntersectPlane(Vector3D planeNormal, double planeD)
        {
            double t = 0.0;
            double d = Vector3D.DotProduct(Direction, planeNormal);

            // Solves n·(O + tD) + planeD = 0 for t. A direction nearly parallel to the plane
            // returns -1. Example: O=(0,0,0), D=(0,0,1), n=(0,0,1) and planeD=-5 give t=5.
            if (Math.Abs(d) < 0.000001)
                return -1.0;
            else
            {
                t = -(Vector3D.DotProduct((Vector3D)Origin, planeNormal) + planeD);
                t /= d;
                return t;
            }
        }
    }
}
