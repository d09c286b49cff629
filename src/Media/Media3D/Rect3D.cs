/*
 * Describes an axis-aligned 3D box by a corner point (location) and extents along X, Y and Z
 * (size). It supports containment, intersection, union, offset, parsing and text formatting.
 * Emptiness rests entirely on the size: IsEmpty reads size.IsEmpty, and the shared Empty value
 * pairs a location at positive infinity with Size3D.Empty. Every public setter throws on an empty
 * box, so an empty value changes only by wholesale assignment, as Union and Intersect do. Static
 * Offset, Union and Intersect return a changed copy, while the instance versions change this
 * value.
 */
using System;
using System.Windows.Media.Media3D;
using System.Globalization;

namespace Dornezo.Windows.Media.Media3D
{
    public struct Rect3D
    {
        #region Constructors

        public Rect3D(Point3D location, Size3D size)
        {

            this.location = location;
            this.size = size;
        }

        public Rect3D(double x, double y, double z, double sizeX, double sizeY, double sizeZ)
        {
            location = new Point3D(x, y, z);

            size = new Size3D(sizeX, sizeY, sizeZ);

        }

        #endregion Constructors

        #region Public Properties

        public static Rect3D Empty
        {
            get { return empty; }
        }

        public bool IsEmpty
        {
            // Only the size decides emptiness; the location is not consulted.
            get { return size.IsEmpty; }
        }

        public Point3D Location
        {
            get { return location; }

            set
            {
                // Each setter below has this same guard, so to turn Empty into a real box, assign
                // a whole new Rect3D instead.
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                location = value;
            }
        }

        public Size3D Size
        {
            get { return size; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                size = value;
            }
        }

        public double SizeX
        {
            get { return size.X; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                size.X = value;
            }
        }

        public double SizeY
        {
            get { return size.Y; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                size.Y = value;
            }
        }

        public double SizeZ
        {
            get { return size.Z; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                size.Z = value;
            }
        }

        public double X
        {
            get { return location.X; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                location.X = value;
            }
        }

        public double Y
        {
            get { return location.Y; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                location.Y = value;
            }
        }

        public double Z
        {
            get { return location.Z; }

            set
            {
                if (IsEmpty)
                {
                    throw new InvalidOperationException("Cannot modify this property on the Empty Rect3D.");
                }

                location.Z = value;
            }
        }

        #endregion Public Properties

        #region Internal Properties

        internal Point3D[] Corners
        {
            get
            {
                // Returns eight corners: the first four go round the face at Z, from location
                // through +X, +X+Y and +Y, and the next four repeat that order at Z + SizeZ. An
                // empty box gives eight points at the origin rather than infinite coordinates.
                return IsEmpty ? new Point3D[8] { new Point3D(), new Point3D(), new Point3D(), new Point3D(), new Point3D(), new Point3D(), new Point3D(), new Point3D() }
                               : new Point3D[8] { location, new Point3D(X + SizeX, Y, Z), new Point3D(X + SizeX, Y + SizeY, Z), new Point3D(X, Y + SizeY, Z), 
                                                  new Point3D(X, Y, Z + SizeZ), new Point3D(X + SizeX, Y, Z + SizeZ), new Point3D(X + SizeX, Y + SizeY, Z + SizeZ), new Point3D(X, Y + SizeY, Z + SizeZ), };
            }
        }

        #endregion Internal Properties

        #region Public Operators

        public static bool operator ==(Rect3D rect1, Rect3D rect2)
        {
            return Rect3D.Equals(rect1, rect2);
        }

        public static bool operator !=(Rect3D rect1, Rect3D rect2)
        {
            return !Rect3D.Equals(rect1, rect2);
        }

        #endregion Public Operators

        #region Public Static Methods

        public static bool Equals(Rect3D rect1, Rect3D rect2)
        {
            // Equal when both Size and Location are equal by their own Equals.
            return rect1.Size.Equals(rect2.Size) && rect1.Location.Equals(rect2.Location);
        }

        /// <summary>
        /// The overlap takes the larger of the two minimum corners and the smaller of the two
        /// maximum corners on each axis. For example, (0,0,0,2,2,2) with (1,1,1,2,2,2) gives p1
        /// (1,1,1), p2 (2,2,2) and size (1,1,1). Boxes that only touch pass IntersectsWith and get
        /// a zero size on that axis, while disjoint or empty inputs give Empty.
        /// </summary>
        public static Rect3D Intersect(Rect3D rect1, Rect3D rect2)
        {
            if (rect1.IntersectsWith(rect2))
            {
                Point3D rect1P1 = rect1.location;

                Point3D rect1P2 = new Point3D(rect1.X + rect1.SizeX, rect1.Y + rect1.SizeY, rect1.Z + rect1.SizeZ);

                Point3D rect2P1 = rect2.location;

                Point3D rect2P2 = new Point3D(rect2.X + rect2.SizeX, rect2.Y + rect2.SizeY, rect2.Z + rect2.SizeZ);

                Point3D p1 = new Point3D(Math.Max(rect1P1.X, rect2P1.X), Math.Max(rect1P1.Y, rect2P1.Y), Math.Max(rect1P1.Z, rect2P1.Z));

                Point3D p2 = new Point3D(Math.Min(rect1P2.X, rect2P2.X), Math.Min(rect1P2.Y, rect2P2.Y), Math.Min(rect1P2.Z, rect2P2.Z));

                return new Rect3D(p1, new Size3D(p2.X - p1.X, p2.Y - p1.Y, p2.Z - p1.Z));
            }

            else
            {
                return Empty;
            }
        }

        public static Rect3D Offset(Rect3D rect, Vector3D offsetVector)
        {
            // Works on the copy in result, since rect is a value, so the caller's rect is not
            // moved.
            Rect3D result = rect;

            result.Offset(offsetVector);

            return result;
        }

        public static Rect3D Offset(Rect3D rect, double offsetX, double offsetY, double offsetZ)
        {
            Rect3D result = rect;

            result.Offset(offsetX, offsetY, offsetZ);

            return result;
        }

        /// <summary>
        /// Expects six comma-separated invariant-culture numbers, x,y,z,sizeX,sizeY,sizeZ, such as
        /// "0,0,0,1,2,3". Null or empty input throws ArgumentNullException, and any other failure,
        /// including a wrong count, is rewrapped as FormatException.
        /// </summary>
        public static Rect3D Parse(string source)
        {
            if (String.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source");
            }

            try
            {
                string[] dataValues = source.Split(new[] { ',' });

                if (dataValues.Length != 6)
                {
                    throw new FormatException("Input string was not in a correct format.");
                }

                double[] structArgs = new double[6];
                for (int i = 0; i < 6; i++)
                {
                    structArgs[i] = Convert.ToDouble(dataValues[i], CultureInfo.InvariantCulture);
                }

                return new Rect3D(structArgs[0], structArgs[1], structArgs[2], structArgs[3], structArgs[4], structArgs[5]);
            }
            catch (Exception e)
            {
                throw new FormatException("Input string was not in a correct format.", e);
            }
        }

        public static Rect3D Union(Rect3D rect, Point3D point)
        {
            Rect3D result = rect;

            result.Union(point);

            return result;
        }

        public static Rect3D Union(Rect3D rect1, Rect3D rect2)
        {
            Rect3D result = rect1;

            result.Union(rect2);

            return result;
        }

        #endregion Public Static Methods

        #region Public Overridden Methods

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Rect3D))
            {
                return false;
            }

            return Rect3D.Equals(this, (Rect3D)obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        #endregion Public Overridden Methods

        #region Public Methods

        public bool Contains(Point3D point)
        {
            return Contains(point.X, point.Y, point.Z);
        }

        public bool Contains(Rect3D rect)
        {
            // Tests whole containment with inclusive bounds: on every axis rect must start at or
            // after this box's minimum and end at or before its maximum. An empty container
            // contains nothing.
            return IsEmpty ? false : (rect.X >= X && rect.Y >= Y && rect.Z >= Z &&
                                      rect.X + rect.SizeX <= X + SizeX && rect.Y + rect.SizeY <= Y + SizeY && rect.Z + rect.SizeZ <= Z + SizeZ);
        }

        public bool Contains(double x, double y, double z)
        {
            // Uses closed intervals, so points on a face count as inside: (1,1,1) lies in
            // (0,0,0,1,1,1).
            return IsEmpty ? false : (x >= X && x <= X + SizeX && y >= Y && y <= Y + SizeY && z >= Z && z <= Z + SizeZ);
        }

        public bool Equals(Rect3D rect)
        {
            return Rect3D.Equals(this, rect);
        }

        public void Intersect(Rect3D rect)
        {
            // Assigns wholesale, bypassing the setters' guard, so this becomes Empty when the
            // boxes do not meet.
            this = Rect3D.Intersect(this, rect);
        }

        public bool IntersectsWith(Rect3D rect)
        {
            // An empty box meets nothing, not even itself.
            if (IsEmpty || rect.IsEmpty)
            {
                return false;
            }

            Point3D rect1P1 = location;

            Point3D rect1P2 = new Point3D(X + SizeX, Y + SizeY, Z + SizeZ);

            Point3D rect2P1 = rect.location;

            Point3D rect2P2 = new Point3D(rect.X + rect.SizeX, rect.Y + rect.SizeY, rect.Z + rect.SizeZ);

            // On each axis the closed intervals overlap when each starts no later than the other
            // ends. Equal end and start, such as 0..1 and 1..2 on X, count as intersecting.
            return (rect1P1.X <= rect2P2.X) && (rect1P2.X >= rect2P1.X) &&
                   (rect1P1.Y <= rect2P2.Y) && (rect1P2.Y >= rect2P1.Y) &&
                   (rect1P1.Z <= rect2P2.Z) && (rect1P2.Z >= rect2P1.Z);
        }

        public void Offset(Vector3D offsetVector)
        {
            // Moves only the location and does not check IsEmpty. On Empty a finite offset leaves
            // the location infinite, and the size keeps the box empty.
            location.Offset(offsetVector.X, offsetVector.Y, offsetVector.Z);
        }

        public void Offset(double offsetX, double offsetY, double offsetZ)
        {
            location.Offset(offsetX, offsetY, offsetZ);
        }


        public string ToString(IFormatProvider provider)
        {
            NumberFormatInfo info = provider.GetFormat(typeof(NumberFormatInfo)) as NumberFormatInfo;
            // Same rule as Quaternion: ';' when the culture's decimal separator is ',', otherwise
            // ','. It separates only the location text from the size text, and each is formatted
            // by its own ToString(provider).
            string separator = info != null && info.NumberDecimalSeparator == "," ? ";" : ",";
            return location.ToString(provider) + separator + size.ToString(provider);
        }

        public void Union(Point3D point)
        {
            // Wraps the point in a zero-size box and unions with it, so an empty box becomes that
            // zero-size box at the point.
            Rect3D rect = new Rect3D(point, new Size3D(0, 0, 0));
            this.Union(rect);
        }

        public void Union(Rect3D rect)
        {
            // An empty box takes the other box as it is, even if that one is empty too; an empty
            // argument leaves this box unchanged.
            if (IsEmpty)
            {
                this = rect;
            }
            else if (!rect.IsEmpty)
            {
                double newX = Math.Min(X, rect.X);
                double newY = Math.Min(Y, rect.Y);
                double newZ = Math.Min(Z, rect.Z);

                // Sizes are computed before X, Y and Z move, because both maxima read the old
                // minimum corner. For example, (2,2,2,1,1,1) with (0,0,0,1,1,1) gives SizeX =
                // max(3,1) - 0 = 3. Assigning X = 0 first would give max(1,1) - 0 = 1 and lose the
                // far edge.
                SizeX = Math.Max(X + SizeX, rect.X + rect.SizeX) - newX;
                SizeY = Math.Max(Y + SizeY, rect.Y + rect.SizeY) - newY;
                SizeZ = Math.Max(Z + SizeZ, rect.Z + rect.SizeZ) - newZ;

                X = newX;
                Y = newY;
                Z = newZ;
            }
        }


        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Shared value returned by Empty and by Intersect for boxes that do not meet.
        /// </summary>
        private static Rect3D empty = new Rect3D(new Point3D(Double.PositiveInfinity, Double.PositiveInfinity, Double.PositiveInfinity), Size3D.Empty);
        private Point3D location;

        private Size3D size;



        #endregion Private Fields
    }
}
