/*
 * Represents a quaternion (x, y, z, w) used as a 3D rotation. It supports building from an axis
 * and angle, the Hamilton product, addition, subtraction, spherical interpolation, inversion,
 * normalization, parsing and conversion to a rotation Matrix3D. A default-constructed value has
 * every field zero, including the isNotDefaultQuaternion flag. While that flag is false, W reads
 * as 1, and Angle, Axis, IsIdentity and IsNormalized report the identity rotation. Each setter
 * first replaces such a value with the stored identity; since methods read components through the
 * properties, a default value acts as the identity throughout.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    public struct Quaternion
    {
        #region Constructors

        /// <summary>
        /// Sets the flag, so even (0,0,0,0) built here is treated as a real value rather than as
        /// the default identity: its W reads 0 and IsIdentity is false.
        /// </summary>
        public Quaternion(double x, double y, double z, double w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
            isNotDefaultQuaternion = true;
        }

        public Quaternion(Vector3D axisOfRotation, double angleInDegrees)
        {
            // The C# remainder keeps the sign of the dividend, so 450 becomes 90 and -450 becomes
            // -90.
            angleInDegrees %= 360;
            double angleInRadians = angleInDegrees * (Math.PI / 180);
            double axisLength = axisOfRotation.Length;
            // A zero axis has no direction and would divide by zero below, so it throws
            // InvalidOperationException instead.
            if (axisLength == 0)
            {
                throw new InvalidOperationException("Quaternion_ZeroAxisSpecified");
            }

            // Scales the unit axis by sin(angle/2), and W becomes cos(angle/2). For axis (0,0,2)
            // at 90 degrees this gives (0,0,0.7071,0.7071).
            Vector3D normalizedAxis = axisOfRotation / axisLength * Math.Sin(0.5 * angleInRadians);
            x = normalizedAxis.X;
            y = normalizedAxis.Y;
            z = normalizedAxis.Z;

            w = Math.Cos(0.5 * angleInRadians);

            isNotDefaultQuaternion = true;
        }

        #endregion Constructors

        #region Public Properties

        public static Quaternion Identity
        {
            get { return identity; }
        }
        public double Angle
        {
            get
            {
                if (!isNotDefaultQuaternion)
                {
                    return 0;
                }
                else if (X == 0.0 && Y == 0.0 && Z == 0.0 && W == 0.0)
                {
                    // An all-zero quaternion has no direction, and normalizing it would divide by
                    // zero, so it reports 0.
                    return 0.0;
                }
                else
                {
                    // Normalizes a copy, so this value stays unchanged. 360·acos(W)/π is 2·acos(W)
                    // in degrees; (0,0,0.7071,0.7071) gives 2·45 = 90.
                    Quaternion quaternion = this;
                    quaternion.Normalize();
                    return 360.0 * Math.Acos(quaternion.W) / Math.PI;
                }
            }
        }

        public Vector3D Axis
        {
            get
            {
                // Default values and those with a zero vector part carry no axis, so the fixed
                // fallback (0,1,0) is returned. Otherwise the vector part is normalized, giving
                // (0,0,1) for (0,0,0.7071,0.7071).
                if (!isNotDefaultQuaternion || (X == 0.0 && Y == 0.0 && Z == 0.0))
                {
                    return new Vector3D(0, 1, 0);
                }
                else
                {
                    Vector3D axis = new Vector3D(X, Y, Z);
                    axis.Normalize();
                    return axis;
                }
            }
        }

        public bool IsIdentity
        {
            // Compares exactly against (0,0,0,1), so a scaled identity such as (0,0,0,2) is not
            // reported as identity.
            get { return !isNotDefaultQuaternion || (X == 0.0 && Y == 0.0 && Z == 0.0 && W == 1.0); }
        }

        public bool IsNormalized
        {
            get
            {
                if (!isNotDefaultQuaternion)
                {
                    return true;
                }
                else
                {
                    // Counts as normalized when Length is within 0.00001 of 1.
                    return Math.Abs(Length - 1.0) < 0.00001;
                }
            }
        }

        public double W
        {
            get
            {
                if (!isNotDefaultQuaternion)
                {
                    // A default value reads as W = 1 even though its field w is 0, which is what
                    // makes it the identity.
                    return 1;
                }
                else
                {
                    return w;
                }
            }

            set
            {
                if (!isNotDefaultQuaternion)
                {
                    // Replacing this with identity first keeps the other three components at
                    // identity values (W = 1) rather than the zero fields of a default struct.
                    // Identity already carries the flag, so the next line only restates it.
                    this = identity;
                    isNotDefaultQuaternion = true;
                }
                w = value;
            }
        }

        public double X
        {
            // Needs no flag check, because the identity's X, Y and Z are 0, matching the fields of
            // a default struct.
            get { return x; }

            set
            {
                if (!isNotDefaultQuaternion)
                {
                    this = identity;
                    isNotDefaultQuaternion = true;
                }
                x = value;
            }
        }

        public double Y
        {
            get { return y; }

            set
            {
                if (!isNotDefaultQuaternion)
                {
                    this = identity;
                    isNotDefaultQuaternion = true;
                }
                y = value;
            }
        }

        public double Z
        {
            get { return z; }

            set
            {
                if (!isNotDefaultQuaternion)
                {
                    this = identity;
                    isNotDefaultQuaternion = true;
                }
                z = value;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Fills the upper 3×3 of an identity matrix from the unit-quaternion rotation formula,
        /// leaving the other entries as in Matrix3D.Identity. The components are used as stored,
        /// not normalized, so the result is a pure rotation only for a unit quaternion; (0,0,0,1)
        /// gives the identity matrix.
        /// </summary>
        internal Matrix3D ToMatrix()
        {
            double xx = this.X * this.X;
            double xy = this.X * this.Y;
            double xz = this.X * this.Z;
            double xw = this.X * this.W;
            double yy = this.Y * this.Y;
            double yz = this.Y * this.Z;
            double yw = this.Y * this.W;
            double zz = this.Z * this.Z;
            double zw = this.Z * this.W;

            Matrix3D result = Matrix3D.Identity;

            result.M11 = 1.0 - 2.0 * (yy + zz);
            result.M12 = 2.0 * (xy + zw);
            result.M13 = 2.0 * (xz - yw);
            result.M21 = 2.0 * (xy - zw);
            result.M22 = 1.0 - 2.0 * (xx + zz);
            result.M23 = 2.0 * (yz + xw);
            result.M31 = 2.0 * (xz + yw);
            result.M32 = 2.0 * (yz - xw);
            result.M33 = 1.0 - 2.0 * (xx + yy);

            return result;
        }

        #region Private Properties

        private double Length
        {
            // Euclidean norm over all four components, read through the properties, so a default
            // value has length 1.
            get { return Math.Sqrt(X * X + Y * Y + Z * Z + W * W); }
        }

        #endregion Private Properties

        #region Public Operators

        public static Quaternion operator +(Quaternion left, Quaternion right)
        {
            return Add(left, right);
        }

        public static bool operator ==(Quaternion quaternion1, Quaternion quaternion2)
        {
            return Quaternion.Equals(quaternion1, quaternion2);
        }

        public static bool operator !=(Quaternion quaternion1, Quaternion quaternion2)
        {
            return !Quaternion.Equals(quaternion1, quaternion2);
        }

        public static Quaternion operator *(Quaternion left, Quaternion right)
        {
            return Multiply(left, right);
        }

        public static Quaternion operator -(Quaternion left, Quaternion right)
        {
            return Subtract(left, right);
        }

        #endregion Public Operators

        #region Public Static Methods

        public static Quaternion Add(Quaternion left, Quaternion right)
        {
            return new Quaternion(left.X + right.X, left.Y + right.Y, left.Z + right.Z, left.W + right.W);
        }

        public static bool Equals(Quaternion quaternion1, Quaternion quaternion2)
        {
            // Compares all four components exactly through the properties, with no tolerance. A
            // default value therefore equals an explicit (0,0,0,1), and GetHashCode hashes the
            // same property values.
            return quaternion1.X == quaternion2.X && quaternion1.Y == quaternion2.Y && quaternion1.Z == quaternion2.Z && quaternion1.W == quaternion2.W;
        }

        /// <summary>
        /// Order matters: i·j, that is (1,0,0,0)·(0,1,0,0), gives (0,0,1,0), while j·i gives
        /// (0,0,-1,0).
        /// </summary>
        public static Quaternion Multiply(Quaternion left, Quaternion right)
        {
            // Resulting x = Ww1Xx2 + Ww2Xx1 + (Yy1Zz2 - Zy1Yz2), etc.

            double x = left.W * right.X + right.W * left.X + (left.Y * right.Z - left.Z * right.Y);
            double y = left.W * right.Y + right.W * left.Y + (left.Z * right.X - left.X * right.Z);
            double z = left.W * right.Z + right.W * left.Z + (left.X * right.Y - left.Y * right.X);
            double w = left.W * right.W - (left.X * right.X + left.Y * right.Y + left.Z * right.Z);
            return new Quaternion(x, y, z, w);
        }

        public static Quaternion Parse(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source");
            }

            try
            {
                string[] dataValues = source.Split(new[] { ',' });

                if (dataValues.Length != 4)
                {
                    throw new FormatException("Input string was not in a correct format.");
                }

                double[] structArgs = new double[4];
                for (int i = 0; i < 4; i++)
                {
                    structArgs[i] = Convert.ToDouble(dataValues[i], CultureInfo.InvariantCulture);
                }

                return new Quaternion(structArgs[0], structArgs[1], structArgs[2], structArgs[3]);
            }
            catch (Exception e)
            {
                throw new FormatException("Input string was not in a correct format.", e);
            }
        }

        public static Quaternion Slerp(Quaternion from, Quaternion to, double t)
        {
            return Slerp(from, to, t, true);
        }

        /// <summary>
        /// Interpolates the direction on the unit sphere and the length separately. The arguments
        /// are copies, so normalizing them leaves the caller's values alone; their original lengths
        /// are kept for the length blend at the end.
        /// </summary>
        public static Quaternion Slerp(Quaternion from, Quaternion to, double t, bool useShortestPath)
        {
            double length1 = from.Length;
            double length2 = to.Length;

            from.Normalize();
            to.Normalize();

            // Determine cosine of the angle between the two Quaternions -- also the dot product since we got unit Quaternions.
            double cosine = from.X * to.X + from.Y * to.Y + from.Z * to.Z + from.W * to.W;

            if (useShortestPath)
            {
                // Added functionality to find the 'shortest' path along the sphere from 'from' to 'to'.
                if (cosine < 0)
                {
                    // When this happens, since the dot product is negative, the Quaternions are more than 90 degrees apart
                    // which in turn means that they are on opposite sides of the sphere -- i.e. the 'long way around'.
                    to = new Quaternion(-to.X, -to.Y, -to.Z, -to.W);
                    // Negating every component of to also negates the dot product, so the cosine
                    // is flipped rather than recomputed; q and -q stand for the same rotation.
                    cosine *= -1.0;
                }
            }

            // Make sure the cosine is within the [-1,1] range.
            if (cosine < -1.0)
            {
                cosine = -1.0;
            }
            else if (cosine > 1.0)
            {
                cosine = 1.0;
            }

            // Rounding can push the dot product of two unit quaternions just past ±1, where
            // Math.Acos returns NaN; the clamp above prevents that.
            double theta = Math.Acos(cosine);
            double sinTheta = Math.Sin(theta);

            // When theta is near 0 or π, dividing by sinTheta would blow up, so the normalized
            // inputs are blended linearly instead. This branch skips the length blend below.
            if (Math.Abs(sinTheta) < 0.00001)
            {
                // Ignore the interpolation and return a linear interpolation of the quaternions
                return new Quaternion(from.X + (to.X - from.X) * t,
                                      from.Y + (to.Y - from.Y) * t,
                                      from.Z + (to.Z - from.Z) * t,
                                      from.W + (to.W - from.W) * t);
            }

            // At t = 0 the weights are 1 and 0, and at t = 1 they are 0 and 1, so the ends
            // reproduce from and to (to possibly negated).
            double angFrom = Math.Sin((1.0 - t) * theta) / sinTheta;
            double angTo = Math.Sin(t * theta) / sinTheta;
            // Blends lengths geometrically: going from length 1 to length 4, t = 0.5 gives
            // 1·(4/1)^0.5 = 2, and t = 0 restores from's own length.
            double length = length1 * Math.Pow(length2 / length1, t);

            // Interpolate
            return new Quaternion((from.X * angFrom + to.X * angTo) * length,
                                  (from.Y * angFrom + to.Y * angTo) * length,
                                  (from.Z * angFrom + to.Z * angTo) * length,
                                  (from.W * angFrom + to.W * angTo) * length);
        }

        public static Quaternion Subtract(Quaternion left, Quaternion right)
        {
            return new Quaternion(left.X - right.X,
                                  left.Y - right.Y,
                                  left.Z - right.Z,
                                  left.W - right.W);
        }

        #endregion Public Static Methods

        #region Public Methods

        /// <summary>
        /// Negates the vector part through the setters, so a default value first becomes the real
        /// identity. For a unit quaternion the result is the inverse rotation.
        /// </summary>
        public void Conjugate()
        {
            this.X *= -1.0;
            this.Y *= -1.0;
            this.Z *= -1.0;
        }

        public bool Equals(Quaternion quaternion)
        {
            return Quaternion.Equals(this, quaternion);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is Quaternion))
            {
                return false;
            }
            return Quaternion.Equals(this, (Quaternion)obj);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
        }

        public void Invert()
        {
            // The inverse is the conjugate divided by the squared norm: (0,0,0,2) gives scale 0.25
            // and becomes (0,0,0,0.5). The conjugate is taken on a copy, and each of its
            // components is then scaled into this value.
            double scale = 1.0 / (X * X + Y * Y + Z * Z + W * W);
            Quaternion quaternion = this;
            quaternion.Conjugate();
            X = quaternion.X * scale;
            Y = quaternion.Y * scale;
            Z = quaternion.Z * scale;
            W = quaternion.W * scale;
        }

        public void Normalize()
        {
            // Computes the divisor once, before any component changes; reading Length after X had
            // been scaled would give a different divisor for the rest.
            double scale = 1.0 / this.Length;
            this.X *= scale;
            this.Y *= scale;
            this.Z *= scale;
            this.W *= scale;
        }

        public string ToString(IFormatProvider provider)
        {
            NumberFormatInfo info = provider.GetFormat(typeof(NumberFormatInfo)) as NumberFormatInfo;
            // Uses ';' between components when the culture's decimal separator is ',', so de-DE
            // formats (0.5,0,0,1) as "0,5;0;0;1"; otherwise it uses ','.
            string separator = info != null && info.NumberDecimalSeparator == "," ? ";" : ",";
            return this.X.ToString(provider) + separator + this.Y.ToString(provider) + separator + this.Z.ToString(provider) + separator + this.W.ToString(provider);
        }

        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Built through the four-value constructor, so its flag is set; the setters copy it into
        /// default values before their first write.
        /// </summary>
        private static Quaternion identity = new Quaternion(0, 0, 0, 1);

        /// <summary>
        /// False only in a default-constructed struct; no member of this struct sets it back to
        /// false.
        /// </summary>
        private bool isNotDefaultQuaternion;
        private double w;
        private double x;
        private double y;
        private double z;

        #endregion Private Fields
    }
}
