/*
 * Holds a changeable 3D position as three doubles set by the constructor. Because it is a class,
 * instances are shared by reference, so a changed coordinate is seen by every holder.
 */
namespace Dornezo.Windows.Controls.Simple3D
{
    internal class Point3D
    {
        #region Constructor
        public Point3D(double positionX, double positionY, double positionZ)
        {
            XPosition = positionX;
            YPosition = positionY;
            ZPosition = positionZ;
        }
        #endregion

        #region Properties
        public double XPosition { get; set; }
        public double YPosition { get; set; }
        public double ZPosition { get; set; }
        #endregion
    }
}
