namespace Dornezo.Windows.Media.Media3D {
	using System;
	using System.ComponentModel;

	/// <summary>
	/// Vector3D Collection Converter.
	/// </summary>
	public class Vector3DCollectionConverter : TypeConverter {

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <returns>
		/// Returns true if type converter can convert an object of the given type to the type of this converter, using the specified context. Otherwise, return false.
		/// </returns>
		/// <param name="context">
		/// The context.
		/// </param>
		/// <param name="sourceType">
		/// The type to convert from.
		/// </param>
		public override bool CanConvertFrom( ITypeDescriptorContext context, Type sourceType ) {
			if( sourceType == typeof( string ) ) {
				return true;
			}

			return base.CanConvertFrom( context, sourceType );
		}

		/// <summary>
		///   Converts the given string into a Vector3DCollection.
		/// </summary>
		/// <returns>
		///   Return the Vector3DCollection object, or null if the value is not a non-empty string. </returns>
		/// <param name="context"> The context. </param>
		/// <param name="culture">
		///   A CultureInfo instance specifying the current culture.
		/// </param>
		/// <param name="value"> The value. </param>
		public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value ) {
			string s = value as string;
			if( !string.IsNullOrEmpty( s ) ) {
				return Vector3DCollection.Parse( s );
			}
			else {
				return null;
			}
		}
	}
}
