/*
 * Holds a width, height and depth as a value type, plus a special Empty value whose components are
 * all negative infinity. Equality compares the three components exactly, and the operators, both
 * Equals overloads and the object override all go through the static Equals. Parse reads three
 * invariant-culture numbers separated by commas and passes them to the validating constructor.
 * ToString writes the components with the given culture and switches the separator to a semicolon
 * when that culture uses a comma as its decimal mark. Explicit conversions copy the components
 * into a Point3D or a Vector3D.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Describes the width, height, and depth of an object.
	/// </summary>
	public struct Size3D {
		/// <summary>
		/// Constructs an instance of Size3D.
		/// </summary>
		///<exception cref="ArgumentException">Thrown if any of the input arguments are less than 0.</exception>
		/// <param name="x">X component of the new Size3D.</param>
		/// <param name="y">Y component of the new Size3D</param>
		/// <param name="z">Z component of the new Size3D</param>
		public Size3D( double x, double y, double z ) {
			// Zero is allowed: (0, 2, 3) is accepted, while (−1, 2, 3) throws. NaN passes this
			// check, because every comparison with NaN is false.
			if ( x < 0 || y < 0 || z < 0 ) {
				throw new ArgumentException( "Values for x,y and z cannot be less than 0" );
			} else {
				this.x = x;
				this.y = y;
				this.z = z;
			}
		}
		/// <summary>
		/// An instance containing the special value of Empty.
		/// </summary>
		/// <value></value>
		public static Size3D Empty {
			get {
				return empty;
			}
		}
		private static Size3D CreateEmpty() {
			// The parameterless struct constructor skips the non-negative check, which is how
			// negative components can be stored here.
			Size3D sz = new Size3D();
			sz.x = double.NegativeInfinity;
			sz.y = double.NegativeInfinity;
			sz.z = double.NegativeInfinity;
			return sz;
		}
		/// <summary>
		/// Determines whether this instance is empty.
		/// </summary>
		/// <value></value>
		public bool IsEmpty {
			get {
				// Tests only X. Empty's X is negative infinity, and the constructor never stores a
				// negative X, so a size built by the constructor reports false.
				return x < 0;
			}
		}
		/// <summary>
		/// Value of the x coordinate.
		/// </summary>
		/// <value></value>
		public double X {
			get {
				return x;
			}
			set {
				x = value;
			}
		}
		/// <summary>
		/// value of the y coordinate.
		/// </summary>
		/// <value></value>
		public double Y {
			get {
				return y;
			}
			set {
				y = value;
			}
		}
		/// <summary>
		/// value of the z coordinate.
		/// </summary>
		/// <value></value>
		public double Z {
			get {
				return z;
			}
			set {
				z = value;
			}
		}
		public static bool operator ==( Size3D size1, Size3D size2 ) {
			return Size3D.Equals( size1, size2 );
		}

		public static bool operator !=( Size3D size1, Size3D size2 ) {
			return !Size3D.Equals( size1, size2 );
		}
		/// <summary>
		/// Determines whether two Size3D instances are equal.
		/// Returns true if size1.X == size2.X and size1.Y == size2.Y and size1.Z == size2.Z
		/// </summary>
		/// <returns>True if size1 == size2, false otherwise</returns>
		/// <param name="size1">First Size3D object to compare.</param>
		/// <param name="size2">Second Size3D object to compare.</param>
		public static bool Equals( Size3D size1, Size3D size2 ) {
			// This is an exact double comparison. Empty equals Empty, because negative infinity
			// compares equal to itself, but a size with a NaN component is unequal even to itself.
			return size1.x == size2.x && size1.y == size2.y && size1.z == size2.z;
		}
		///<summary>
		///Converts a string representation of a Size3D to a Size3D structure.
		///</summary>
		///<returns>
		///An instance of Size3D structure that is equivalent to the string representation 
		///in the provided string.
		///</returns>
		///<param name="source">A string representation of a Size3D to parse.</param>
		///<exception cref="ArgumentNullException">Thrown if the input string is null.</exception>
		///<exception cref="FormatException">Thrown if the input string is in the wrong format.</exception>
		public static Size3D Parse( string source ) {
			// Both null and the empty string throw ArgumentNullException. This check sits outside
			// the try, so it is not turned into a FormatException.
			if ( string.IsNullOrEmpty( source ) ) {
				throw new ArgumentNullException( "source" );
			}
			try {
				string[] strValues = source.Split( new char[] { ',' } );
				// Inputs such as "1,2" or "1,2,3,4" fail here. Spaces around each number are
				// accepted by Double.Parse.
				if ( strValues.Length != 3 ) {
					throw new FormatException( "Input string was not in a correct format." );
				}
				double[] doubleValues = new double[ 3 ];
				for ( int index = 0; index < 3; index++ ) {
					doubleValues[ index ] = Double.Parse( strValues[ index ], CultureInfo.InvariantCulture );
				}
				return new Size3D( doubleValues[ 0 ], doubleValues[ 1 ], doubleValues[ 2 ] );
			}
			catch ( Exception ex ) {
				// Every failure inside the try is rethrown as a FormatException with the original
				// as its inner exception. This includes the FormatException above and the
				// constructor's ArgumentException for a negative value, so "1,-2,3" parses its
				// numbers but still ends here.
				throw new FormatException( "Input string was not in a correct format.", ex );
			}
		}

		public static explicit operator Point3D( Size3D size ) {
			return new Point3D( size.X, size.Y, size.Z );
		}

		public static explicit operator Vector3D( Size3D size ) {
			return new Vector3D( size.X, size.Y, size.Z );
		}
		/// <summary>
		/// Determines whether two Size3D instances are equal.
		/// Returns true if x == this.x & y == this.y && z == this.z.
		/// </summary>
		/// <param name="obj">Comparison object.</param>
		/// <returns>True if x == this.x && y == this.y && z == this.z</returns>
		public override bool Equals( object obj ) {
			if ( ( obj == null ) || !( obj is Size3D ) ) {
				return false;
			} else {
				return Size3D.Equals( this, ( Size3D ) obj );
			}
		}
		/// <summary>
		/// Computes the hashcode for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hashcode.</returns>
		public override int GetHashCode() {
			return base.GetHashCode();
		}
		/// <summary>
		/// Creates a string representation of this object based on the current culture.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		public override string ToString() {
			return this.ToString( CultureInfo.CurrentCulture );
		}
		public bool Equals( Size3D size ) {
			return Size3D.Equals( this, size );
		}
		/// <summary>
		/// Creates a string representation of this object based on the 
		/// IFormatProvider passed in.
		/// If the provider is null, the CurrentCulture is used.
		/// </summary>
		/// <returns>A string representation of this object.</returns>
		/// <param name="provider">The format to use.</param>
		public string ToString( IFormatProvider provider ) {
			if ( provider == null ) {
				provider = CultureInfo.CurrentCulture;
			}
			NumberFormatInfo numberFormat = provider.GetFormat( typeof( NumberFormatInfo ) ) as NumberFormatInfo;
			// Keeps the separator distinct from the decimal mark. For (1.5, 2, 3), a culture with
			// a comma decimal gives "1,5;2;3", while the invariant culture gives "1.5,2,3".
			string separator = ( numberFormat != null && numberFormat.NumberDecimalSeparator == "," ) ? ";" : ",";
			return ( ( x.ToString( provider ) + separator + y.ToString( provider ) ) + separator + z.ToString( provider ) );
		}
		//-------------------------------------------
		// instance fields
		private double x;
		private double y;
		private double z;

		/// <summary>
		/// Built once by CreateEmpty when the type is initialised; Empty hands out a copy of it,
		/// because Size3D is a struct.
		/// </summary>
		private static Size3D empty = CreateEmpty();
	}
}
