/*
 * Keeps an ordered, growable list of Point3D values behind the IList<Point3D> interface and a
 * Freezable base. Each call that changes the list first changes the private List and then calls
 * OnChanged. Those calls are Add, Insert, RemoveAt, Clear, the indexer setter, and Remove when it
 * actually removed something. Reads, copies and enumeration go straight to the list. Parse and
 * ToString convert between the collection and a text list of coordinates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Media.Media3D;

namespace Dornezo.Windows.Media.Media3D
{
    [TypeConverter(typeof(Point3DCollectionConverter))]
    public sealed class Point3DCollection : Freezable, IList<Point3D>
    {
        #region Constructors

        public Point3DCollection()
        {
            points = new List<Point3D>();
        }

        public Point3DCollection(int capacity)
        {
            points = new List<Point3D>(capacity);
        }

        /// <summary>
        /// Copies the given sequence into a new list, so later changes to the source sequence do
        /// not reach this collection.
        /// </summary>
        public Point3DCollection(IEnumerable<Point3D> collection)
        {
            points = new List<Point3D>(collection);
        }

        #endregion Constructors

        #region Public Properties

        public int Count
        {
            get { return points.Count; }
        }

        /// <summary>
        /// Always false, since every IList member here changes the list freely.
        /// </summary>
        bool ICollection<Point3D>.IsReadOnly
        {
            get { return false; }
        }

        #endregion Public Properties

        #region Public Methods

        public void Add(Point3D item)
        {
            points.Add(item);
            OnChanged();
        }

        public void Clear()
        {
            points.Clear();
            OnChanged();
        }

        public bool Contains(Point3D item)
        {
            return points.Contains(item);
        }

        public void CopyTo(Point3D[] array, int arrayIndex)
        {
            points.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Enumerates the live list, so changing the collection during enumeration makes the List
        /// enumerator throw InvalidOperationException on the next step.
        /// </summary>
        public IEnumerator<Point3D> GetEnumerator()
        {
            return points.GetEnumerator();
        }

        public int IndexOf(Point3D item)
        {
            return points.IndexOf(item);
        }

        public void Insert(int index, Point3D item)
        {
            points.Insert(index, item);
            OnChanged();
        }

        public bool Remove(Point3D item)
        {
            bool removed = points.Remove(item);
            // OnChanged runs only when an element was actually removed, so removing a point that
            // is not present raises no notification.
            if (removed)
                OnChanged();
            return removed;
        }

        public void RemoveAt(int index)
        {
            points.RemoveAt(index);
            OnChanged();
        }

        /// <summary>
        /// Joins each point's own provider-formatted text with single spaces, and Trim drops the
        /// final trailing space; an empty collection yields an empty string.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            StringBuilder result = new StringBuilder();

            foreach (Point3D point in points)
            {
                result.Append(point.ToString(provider));
                result.Append(" ");
            }

            return result.ToString().Trim();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return points.GetEnumerator();
        }

        #endregion Public Methods

        #region Public Indexers

        public Point3D this[int index]
        {
            get { return points[index]; }
            set { points[index] = value; OnChanged(); }
        }

        #endregion

        #region Public Static Methods

        public static Point3DCollection Parse(string source)
        {
            // Null and empty both raise ArgumentNullException before the try, so they are not
            // rewrapped as FormatException.
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("source");
            }

            try
            {
                Point3DCollection pointCollection = new Point3DCollection();
                // Commas and spaces both separate tokens, and empty tokens are dropped, so "1,2,3
                // 4,5,6" gives six tokens and two points. A whitespace-only source trims to
                // nothing and returns an empty collection.
                string[] pointData = source.Trim().Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                // Tokens must come in whole triples, so seven tokens fail here.
                if (pointData.Length % 3 != 0)
                {
                    throw new FormatException("Input string was not in a correct format.");
                }

                List<double> coordinates = new List<double>();

                for (int i = 0; i < pointData.Length; i++)
                {
                    coordinates.Add(double.Parse(pointData[i], CultureInfo.InvariantCulture));

                    // Every third number completes a point, and the buffer is then cleared for the
                    // next triple; numbers are read in invariant culture.
                    if (coordinates.Count == 3)
                    {
                        pointCollection.Add(new Point3D(coordinates[0], coordinates[1], coordinates[2]));
                        coordinates.Clear();
                    }
                }

                return pointCollection;
            }
            catch (Exception e)
            {
                // Any failure in the try, including the count check above and errors from
                // double.Parse, is rethrown as FormatException with the original as inner
                // exception.
                throw new FormatException("Input string was not in a correct format.", e);
            }
        }

        #endregion Public Static Methods

        #region Public Overriden Methods

        public override string ToString()
        {
            return ToString(CultureInfo.CurrentCulture);
        }

        #endregion Public Overriden Methods

        #region Private Fields

        /// <summary>
        /// Backing store for all elements; each constructor assigns it once.
        /// </summary>
        private List<Point3D> points;

        #endregion Private Fields
    }
}
