namespace Dornezo.Windows.Media {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Represents an ordered collection of Int32 values.
	/// </summary>
	[TypeConverterAttribute( typeof( Int32CollectionConverter ) )]
	public sealed class Int32Collection : Freezable, IList<int> {
		/// <summary>
		/// The integers, hold by the Int32Collection.
		/// </summary>
		private List<int> integers;

		/// <summary>
		/// Initializes a new instance of the <see cref="Int32Collection"/> class.
		/// </summary>
		public Int32Collection() {
			this.integers = new List<int>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Int32Collection"/> class.
		/// </summary>
		/// <param name="capacity">
		/// The capacity.
		/// </param>
		public Int32Collection( int capacity ) {
			this.integers = new List<int>( capacity );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Int32Collection"/> class.
		/// </summary>
		/// <param name="collection">
		/// The collection.
		/// </param>
		public Int32Collection( IEnumerable<int> collection ) {
			this.integers = new List<int>( collection );
		}

		/// <summary>
		/// Gets number of elements in the collection.

		/// </summary>
		public int Count {
			get {
				return this.integers.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether bool IsReadOnly { get; }.
		/// </summary>
		bool ICollection<int>.IsReadOnly {
			get {
				return false;
			}
		}

		/// <summary>
		///   Gets or sets the item at the specified index.

		/// </summary>
		/// <param name="index">
		///   The index.
		/// </param>

		/// <returns> The element at the specified index.
		/// </returns>
		public int this[ int index ] {
			get {
				return this.integers[index];
			}

			set {
				this.integers[index] = value;
				this.OnChanged();
			}
		}

		/// <summary>
		/// Parses the specified source.
		/// </summary>
		/// <param name="source">The source string.</param>
		/// <returns>Int32Collection structure object.</returns>
		public static Int32Collection Parse( string source ) {
			if( string.IsNullOrEmpty( source ) ) {
				throw new ArgumentNullException( "source" );
			}

			// Try to parse
			try {
				Int32Collection collection = new Int32Collection();
				string[] pieces = source.Trim().Split( new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries );
				for( int index = 0; index < pieces.Length; index++ ) {
					collection.Add( int.Parse( pieces[index], System.Globalization.CultureInfo.InvariantCulture ) );
				}

				return collection;
			}
			catch( Exception error ) {
				throw new FormatException( "Input string was not in a correct format.", error );
			}
		}

		/// <summary>
		/// Returns a string representation of the current Int32Collection.
		/// For example, an Int32Collection with the two elements 4000 and 400 is converted to the string "4000 400".
		/// </summary>
		/// <returns>
		/// A string representation of the current Int32Collection.
		/// </returns>
		public override string ToString() {
			return this.ToString( System.Globalization.CultureInfo.CurrentCulture );
		}

		/// <summary>
		/// Adds the specified item.

		/// </summary>
		/// <param name="item">
		/// The item.
		/// </param>
		public void Add( int item ) {
			this.integers.Add( item );
			this.OnChanged();
		}

		/// <summary>
		/// Clears this instance.

		/// </summary>
		public void Clear() {
			this.integers.Clear();
			this.OnChanged();
		}

		/// <summary>
		/// Returns true if the item is located in the collection. Otherwise, returns false.
		/// </summary>
		/// <returns>
		/// The contains.
		/// </returns>
		/// <param name="item">The value to look for.</param>
		public bool Contains( int item ) {
			return this.integers.Contains( item );
		}

		/// <summary>
		/// Copies to.

		/// </summary>
		/// <param name="array">
		/// The array.
		/// </param>
		/// <param name="arrayIndex">
		/// Index of the array.
		/// </param>
		public void CopyTo( int[] array, int arrayIndex ) {
			this.integers.CopyTo( array, arrayIndex );
		}

		/// <summary>
		/// Gets the enumerator.

		/// </summary>
		/// <returns>
		/// The get enumerator.
		/// </returns>
		public IEnumerator<int> GetEnumerator() {
			return this.integers.GetEnumerator();
		}

		/// <summary>
		/// Indexes the of.

		/// </summary>
		/// <param name="item">
		/// The item.
		/// </param>

		/// <returns> The index of. </returns>
		public int IndexOf( int item ) {
			return this.integers.IndexOf( item );
		}

		/// <summary>
		/// Inserts the specified index.

		/// </summary>
		/// <param name="index">
		/// The index.
		/// </param>
		/// <param name="item">
		/// The item.
		/// </param>
		public void Insert( int index, int item ) {
			this.integers.Insert( index, item );
			this.OnChanged();
		}

		/// <summary>
		/// Removes the specified item.

		/// </summary>
		/// <param name="item">
		/// The item.
		/// </param>

		/// <returns> The remove. </returns>
		public bool Remove( int item ) {
			bool remove = this.integers.Remove( item );
			if( remove ) {
				this.OnChanged();
			}

			return remove;
		}

		/// <summary>
		/// Removes the item at the specified index.

		/// </summary>
		/// <param name="index">
		/// The index.
		/// </param>
		public void RemoveAt( int index ) {
			this.integers.RemoveAt( index );
			this.OnChanged();
		}

		/// <summary>
		/// Returns a string representation of the current Int32Collection object, using the specified culture-specific formatting information.

		/// </summary>
		/// <param name="provider">
		/// The format provider.
		/// </param>
		/// <returns>
		/// A string representation of the current Int32Collection object.

		/// </returns>
		public string ToString( IFormatProvider provider ) {
			string separator = " ";
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			foreach( int i in this.integers ) {
				builder.Append( i.ToString( provider ) );
				builder.Append( separator );
			}

			return builder.ToString().Trim();
		}

		/// <summary>
		/// The get enumerator.
		/// </summary>
		/// <returns>
		/// The System.Collections.IEnumerator.
		/// </returns>
		System.Collections.IEnumerator IEnumerable.GetEnumerator() {
			return this.integers.GetEnumerator();
		}
	}
}
