using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media.Media3D;
using System.Globalization;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dornezo.Windows.Media.Media3D
{
	/// <summary>
	/// Collection of Vector3D values.
	/// </summary>
	[TypeConverter(typeof(Vector3DCollectionConverter))]
	public sealed class Vector3DCollection : Freezable, IList<Vector3D>
	{
		private List<Vector3D> vectors;

		/// <summary>
		/// Initializes a new instance of the <see cref="Vector3DCollection"/> class.
		/// </summary>
		public Vector3DCollection()
		{
			vectors = new List<Vector3D>();
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="Vector3DCollection"/> class.
		/// </summary>
		/// <param name="capacity">The capacity.</param>
		public Vector3DCollection(int capacity)
		{
			vectors =  new List<Vector3D>(capacity);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Vector3DCollection"/> class.
		/// </summary>
		/// <param name="collection">The collection.</param>
		public Vector3DCollection(IEnumerable<Vector3D> collection)
		{
			vectors = new List<Vector3D>(collection);
		}

		/// <summary>
		/// Gets the number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.
		/// </summary>
		/// <returns>The number of elements contained in the <see cref="T:System.Collections.Generic.ICollection`1"></see>.</returns>
		public int Count
		{
			get
			{
				return vectors.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only.
		/// </summary>
		/// <returns>true if the <see cref="T:System.Collections.Generic.ICollection`1"></see> is read-only; otherwise, false.</returns>
		bool ICollection<Vector3D>.IsReadOnly
		{
			get { return false; }
		}

		/// <summary>
		/// Gets or sets the element.
		/// </summary>
		/// <value></value>
		public Vector3D this[int index]
		{
			get
			{
				return vectors[index];
			}
			set
			{
				vectors[index] = value;
				OnChanged();
			}
		}

		public static Vector3DCollection Parse(String source)
		{
			if (String.IsNullOrEmpty(source))
			{
				throw new ArgumentNullException("source");
			}

			try
			{
				Vector3DCollection collection = new Vector3DCollection();

				String[] values = source.Trim().Split(new Char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

				if(values.Length % 3 != 0)
				{
					throw new FormatException("Input string was not in a correct format.");
				}

				List<Double> coords = new List<Double>();

				for (int i = 0; i < values.Length; i++)
				{
					coords.Add(Double.Parse(values[i], CultureInfo.InvariantCulture));

					if (coords.Count == 3)
					{
						collection.Add(new Vector3D(coords[0], coords[1], coords[2]));
						coords.Clear();
					}
				}

				return collection;
			}
			catch (Exception ex)
			{
				throw new FormatException("Input string was not in a correct format.", ex);
			}
		}

		public override string ToString()
		{
			return ToString(CultureInfo.CurrentCulture);
		}

		public void Add(Vector3D item)
		{
			vectors.Add(item);
			OnChanged();
		}

		public void Clear()
		{
			vectors.Clear();
			OnChanged();
		}

		public bool Contains(Vector3D item)
		{
			return vectors.Contains(item);
		}

		public void CopyTo(Vector3D[] array, int arrayIndex)
		{
			vectors.CopyTo(array, arrayIndex);
		}

		public IEnumerator<Vector3D> GetEnumerator()
		{
			return vectors.GetEnumerator();
		}

		public int IndexOf(Vector3D item)
		{
			return vectors.IndexOf(item);
		}

		public void Insert(int index, Vector3D item)
		{
			vectors.Insert(index, item);
			OnChanged();
		}

		public bool Remove(Vector3D item)
		{
			bool ret = vectors.Remove(item);
			if (ret)
			{
				OnChanged();
			}
			return ret;
		}

		public void RemoveAt(int index)
		{
			vectors.RemoveAt(index);
			OnChanged();
		}

		/// <summary>
		/// Returns the string representation of this Vector3DCollection
		/// using the specified culture-specific format information.
		/// </summary>
		/// <param name="provider">The culture-specific format information.</param>
		/// <returns>
		/// A string representation of this Vector3DCollection that 
		/// includes the specified culture-sensitive format 
		/// information.
		/// </returns>
		public string ToString(IFormatProvider provider)
		{
			string del = " ";
			StringBuilder sb = new StringBuilder();
			foreach (Vector3D v in vectors)
			{
				sb.Append(v.ToString(provider));
				sb.Append(del);
			}
			return sb.ToString().Trim();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return vectors.GetEnumerator();
		}
    }

}
