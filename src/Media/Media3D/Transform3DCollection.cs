/*
 * Keeps an ordered list of Transform3D objects behind both the generic and the non-generic list
 * interfaces. After each successful mutation it raises the Freezable change notification, so an
 * owner can rebuild from the new contents. Reads such as Count, Contains, IndexOf and enumeration
 * go straight to the private list and notify nothing. The non-generic members cast their argument
 * to Transform3D and skip values of any other type without throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media.Animation;

namespace Dornezo.Windows.Media.Media3D {
	/// <summary>
	/// Each mutating member calls OnChanged, which raises the Freezable Changed event that
	/// Transform3DGroup subscribes to.
	/// </summary>
	public sealed class Transform3DCollection: Freezable, IList<Transform3D>, IList {
		/// <summary>
		/// Constructor
		/// </summary>
		public Transform3DCollection() {
			transformations = new List<Transform3D>();
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public Transform3DCollection( int capacity ) {
			transformations = new List<Transform3D>( capacity );
		}
		/// <summary>
		/// Constructor
		/// </summary>
		public Transform3DCollection( IEnumerable<Transform3D> collection ) {
			// Copies the given sequence into a new list, so later changes to the source do not
			// affect this collection; a null source throws from the List constructor.
			transformations = new List<Transform3D>( collection );
		}
		/// <summary>
		/// Count - retrieves the number of transformations in this collection.
		/// </summary>
		/// <value></value>
		public int Count {
			get {
				return transformations.Count;
			}
		}

		#region IList implementation
		public bool IsFixedSize {
			get {
				return false;
			}
		}
		bool ICollection<Transform3D>.IsReadOnly {
			get {
				return false;
			}
		}
		bool IList.IsReadOnly {
			get {
				return false;
			}
		}
		public bool IsSynchronized {
			get {
				return false;
			}
		}
		public object SyncRoot {
			get {
				return transformations;
			}
		}

		/// <summary>
		/// Read/write access to values in this collection.
		/// </summary>
		/// <value></value>
		public Transform3D this[ int index ] {
			get {
				return transformations[ index ];
			}
			set {
				// Raises a change even when the same instance is stored again at that index.
				transformations[ index ] = value;
				OnChanged();
			}
		}
		object IList.this[ int index ] {
			get {
				return transformations[ index ];
			}
			set {
				// A value that is not a Transform3D, including null, leaves the entry unchanged
				// and raises no error.
				Transform3D trans = value as Transform3D;
				if ( trans != null ) {
					this[ index ] = trans;
				}
			}
		}

		/// <summary>
		/// Creates a string representation of this collection based on the current culture.
		/// </summary>
		public override string ToString() {
			return ToString( CultureInfo.CurrentCulture );
		}
		public void Add( Transform3D item ) {
			transformations.Add( item );
			OnChanged();
		}
		public int Add( object value ) {
			int index = -1;
			Transform3D trans = value as Transform3D;
			if ( trans != null ) {
				Add( trans );
				// The new item went to the end, so its index is Count − 1; the fourth item added
				// to an empty collection returns 3. A value that is not a Transform3D returns −1
				// and changes nothing.
				index = transformations.Count - 1;
			}
			return index;
		}
		/// <summary>
		/// Clears the current collection
		/// </summary>
		public void Clear() {
			// Raises a change even when the collection was already empty.
			transformations.Clear();
			OnChanged();
		}
		public bool Contains( Transform3D item ) {
			return transformations.Contains( item );
		}
		public bool Contains( object value ) {
			bool contains = false;
			Transform3D trans = value as Transform3D;
			if ( trans != null ) {
				contains = Contains( trans );
			}
			return contains;
		}

		public void CopyTo( Transform3D[] array, int arrayIndex ) {
			transformations.CopyTo( array, arrayIndex );
		}
		public void CopyTo( Array array, int index ) {
			( (ICollection)transformations ).CopyTo( array, index );
		}

		public IEnumerator<Transform3D> GetEnumerator() {
			return transformations.GetEnumerator();
		}

		public int IndexOf( Transform3D item ) {
			return transformations.IndexOf( item );
		}
		public int IndexOf( object value ) {
			int index = -1;
			Transform3D trans = value as Transform3D;
			if ( trans != null ) {
				index = IndexOf( trans );
			}
			return index;
		}

		/// <summary>
		/// Inserts the value into the collection at the given zero-based index
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public void Insert( int index, Transform3D item ) {
			transformations.Insert( index, item );
			OnChanged();
		}
		public void Insert( int index, object value ) {
			Transform3D trans = value as Transform3D;
			if ( trans != null ) {
				Insert( index, trans );
			}
		}

		/// <summary>
		/// Removes the given value from the collection
		/// </summary>
		/// <param name="item"></param>
		public bool Remove( Transform3D item ) {
			// Raises a change only when an item was actually removed; List.Remove takes out only
			// the first matching entry.
			bool success = transformations.Remove( item );
			if ( success ) {
				OnChanged();
			}
			return success;
		}
		public void Remove( object value ) {
			Transform3D trans = value as Transform3D;
			if ( trans != null ) {
				Remove( trans );
			}
		}

		/// <summary>
		/// Removes the value from the collection at the given index. 
		/// An ArgumentOutOfRangeException is thrown if the index is less than 0 or greater than or equal to the Count
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt( int index ) {
			// An out-of-range index throws before OnChanged is reached, so a failed call raises no
			// change.
			transformations.RemoveAt( index );
			OnChanged();
		}

		public string ToString( IFormatProvider provider ) {
			StringBuilder sb = new StringBuilder();
			foreach ( Transform3D trans in transformations ) {
				sb.Append( trans.ToString( provider ) );
				sb.Append( " " );
			}
			// Each entry is followed by a space and Trim removes the last one; an empty collection
			// gives an empty string.
			return sb.ToString().Trim();
		}
		IEnumerator IEnumerable.GetEnumerator() {
			return transformations.GetEnumerator();
		}
		private readonly List<Transform3D> transformations;
		#endregion
	}
}
