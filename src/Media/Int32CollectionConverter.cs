namespace Dornezo.Windows.Media {
	using System;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Media.Animation;
	using System.ComponentModel;

	/// <summary>
	/// Int32 Collection Converter.
	/// </summary>
	public class Int32CollectionConverter : TypeConverter {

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
		///   Converts the given string into an Int32Collection.
		/// </summary>
		/// <returns>
		///   Return the Int32Collection object, or null if the value is not a non-empty string. </returns>
		/// <param name="context"> The context. </param>
		/// <param name="culture">
		///   A CultureInfo instance specifying the current culture.
		/// </param>
		/// <param name="value"> The value. </param>
		public override object ConvertFrom( ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value ) {
			string s = value as string;
			if( !string.IsNullOrEmpty( s ) ) {
				return Int32Collection.Parse( s );
			}
			else {
				return null;
			}
		}
	}
}
