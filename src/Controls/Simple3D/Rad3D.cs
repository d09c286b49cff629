/*
 * Computes a matrix that maps a rectangle of the given Size onto any quadrilateral given by its
 * upper-left, upper-right, lower-left and lower-right corners, so flat content can be drawn with a
 * perspective look. It chains three steps: scale the rectangle to the unit square, warp it in
 * homogeneous coordinates, then map the unit square's axes onto the quad's two edges that leave
 * the upper-left corner.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Controls.Simple3D
{
    class Rad3D
    {
       
        internal static Matrix3D CalculateNewTransform(Size size, Point pul, Point pur, Point pll, Point plr)
        {
            
            // A new Matrix3D starts as identity, so only the diagonal needs setting to divide x by
            // the width and y by the height.
            Matrix3D scaleTransform = new Matrix3D();
            scaleTransform.M11 = 1.0 / size.Width;
            scaleTransform.M22 = 1.0 / size.Height;
            

            Matrix3D basisTransform = new Matrix3D();
            basisTransform.OffsetX = pul.X;
            basisTransform.OffsetY = pul.Y;
            basisTransform.M11 = (pur.X - basisTransform.OffsetX) / 1.0;
            basisTransform.M12 = (pur.Y - basisTransform.OffsetY) / 1.0;
            basisTransform.M21 = (pll.X - basisTransform.OffsetX) / 1.0;
            basisTransform.M22 = (pll.Y - basisTransform.OffsetY) / 1.0;
            

            Matrix3D homogenous = new Matrix3D();
            
            // Determinant of the two edge vectors. It is zero when the upper and left edges are
            // parallel, and the divisions below then give infinity or NaN.
            double scaleDenom = basisTransform.M11 * basisTransform.M22 - basisTransform.M12 * basisTransform.M21;
            // distPR and distPL express the lower-right corner in the basis of the two edges. For
            // a parallelogram both equal 1, so the lines below get denominator 1, M11 = M22 = 1
            // and M14 = M24 = 0, which leaves a plain affine map.
            double distPR = (basisTransform.M22*plr.X - basisTransform.M21*plr.Y + basisTransform.M21*basisTransform.OffsetY - basisTransform.M22*basisTransform.OffsetX)/scaleDenom;
            double distPL = (basisTransform.M11*plr.Y - basisTransform.M12*plr.X + basisTransform.M12*basisTransform.OffsetX - basisTransform.M11*basisTransform.OffsetY)/scaleDenom;

            homogenous.M11 = distPR / (distPR + distPL - 1.0);
            homogenous.M22 = distPL / (distPR + distPL - 1.0);
            homogenous.M14 = homogenous.M11 - 1.0;
            homogenous.M24 = homogenous.M22 - 1.0;

            
            // Row-vector order applies the scale first, then the warp, then the basis mapping.
            return scaleTransform * homogenous * basisTransform;
        }

        private static double Min(double a, double b, double c, double d)
        {
            return Math.Min(Math.Min(a, b), Math.Min(c, d));
        }

        private static double Max(double a, double b, double c, double d)
        {
            return Math.Max(Math.Max(a, b), Math.Max(c, d));
        }

        private static Point Translate(Point p, int x, int y)
        {
            return new Point(p.X + x, p.Y + y);
        }
    }
}
