/*
 * A growable list kept as a struct: the items live in List and the first Count of them are in
 * use. Add doubles the array when it is full. Being a struct, it must be changed through the field
 * that holds it, never through a copy.
 */
using System;

namespace Dornezo.Windows
{
    /// <summary>
    /// A list of items held in an array that grows as items are added.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    internal struct ItemStructList<T>
    {
        /// <summary>
        /// The array holding the items; only the first <see cref="Count"/> are in use.
        /// </summary>
        public T[] List;

        /// <summary>
        /// The number of items in use.
        /// </summary>
        public int Count;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemStructList{T}"/> struct.
        /// </summary>
        /// <param name="capacity">The initial length of the array.</param>
        public ItemStructList(int capacity)
        {
            List = new T[capacity];
            Count = 0;
        }

        /// <summary>
        /// Adds an item at the end, growing the array when it is full.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(T item)
        {
            if (Count == List.Length)
            {
                Array.Resize(ref List, Math.Max(List.Length * 2, 4));
            }
            List[Count++] = item;
        }
    }
}
