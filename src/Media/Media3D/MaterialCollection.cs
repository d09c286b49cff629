/*
 * Wraps a List<Material> so that both the generic and non-generic IList interfaces see it, and
 * calls OnChanged after each member that alters the contents: the indexer setter, Add, Insert,
 * Clear, RemoveAt, and Remove when it succeeds. The object-typed overloads cast with as and pass
 * Material values to the typed members, so both paths share one notification route. Any other
 * value, null included, is ignored and reported as -1, false or no action. Queries and
 * constructors never call OnChanged.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dornezo.Windows.Media.Media3D
{
    public sealed class MaterialCollection :
        Freezable,
        IList<Material>,
        IList
    {
        /// <summary>
        /// The IEnumerable constructor copies its source into this list, so later edits to that
        /// source are not seen here.
        /// </summary>
        private readonly List<Material> materials;
        public MaterialCollection()
        {
            materials = new List<Material>();
        }
        /// <summary>
        /// A negative capacity makes the List constructor throw ArgumentOutOfRangeException.
        /// </summary>
        public MaterialCollection(int capacity)
        {
            materials = new List<Material>(capacity);
        }
        public MaterialCollection(IEnumerable<Material> collection)
        {
            materials = new List<Material>(collection);
        }
        public int Count
        {
            get { return (materials.Count); }
        }
        public bool IsFixedSize
        {
            get { return (false); }
        }
        bool ICollection<Material>.IsReadOnly
        {
            get { return (false); }
        }
        bool IList.IsReadOnly
        {
            get { return (false); }
        }
        public bool IsSynchronized
        {
            get { return (false); }
        }
        public object SyncRoot
        {
            // Returns the backing list itself, so locking on SyncRoot locks the same object that
            // holds the items.
            get { return (materials); }
        }
        public Material this[int index]
        {
            get { return (materials[index]); }
            set 
            { 
                // OnChanged runs after every assignment, even when the same Material is stored
                // again.
                materials[index] = value;
                OnChanged();
            }
        }
        object IList.this[int index]
        {
            get { return (materials[index]); }
            set
            {
                // A value that is not a Material, or is null, leaves the slot unchanged and raises
                // no error and no notification.
                Material material = value as Material;
                if (material != null)
                {
                    this[index] = material;
                }
            }
        }
        public void Add(Material item)
        {
            materials.Add(item);
            OnChanged();
        }
        public int Add(object value)
        {
            int index = -1;
            Material material = value as Material;
            if (material != null)
            {
                Add(material);
                // Add always appends, so the new item sits at Count - 1. With three items already
                // present, it lands at index 3.
                index = materials.Count - 1;
            }
            return (index);
        }
        public void Clear()
        {
            materials.Clear();
            OnChanged();
        }
        public bool Contains(Material item)
        {
            return (materials.Contains(item));
        }
        public bool Contains(object value)
        {
            bool contains = false;
            Material material = value as Material;
            if (material != null)
            {
                contains = Contains(material);
            }
            return (contains);
        }
        public void CopyTo(Material[] array, int arrayIndex)
        {
            materials.CopyTo(array, arrayIndex);
        }
        public void CopyTo(System.Array array, int index)
        {
            ((ICollection)materials).CopyTo(array, index);
        }
        /// <summary>
        /// Editing the collection while this enumerator is in use makes the List enumerator throw
        /// InvalidOperationException on its next step.
        /// </summary>
        public IEnumerator<Material> GetEnumerator()
        {
            return (materials.GetEnumerator());
        }
        public int IndexOf(Material item)
        {
            return (materials.IndexOf(item));
        }
        public int IndexOf(object value)
        {
            int index = -1;
            Material material = value as Material;
            if (material != null)
            {
                index = IndexOf(material);
            }
            return (index);
        }
        public void Insert(int index, Material item)
        {
            materials.Insert(index, item);
            OnChanged();
        }
        public void Insert(int index, object value)
        {
            Material material = value as Material;
            if (material != null)
            {
                Insert(index, material);
            }
        }
        public bool Remove(Material item)
        {
            // OnChanged runs only when an item was actually removed. A missing item changes
            // nothing and returns false.
            bool removed = materials.Remove(item);
            if (removed)
            {
                OnChanged();
            }
            return (removed);
        }
        /// <summary>
        /// This form discards the bool result, so callers cannot tell whether anything was removed.
        /// </summary>
        public void Remove(object value)
        {
            Material material = value as Material;
            if (material != null)
            {
                Remove(material);
            }
        }
        public void RemoveAt(int index)
        {
            materials.RemoveAt(index);
            OnChanged();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((materials as IEnumerable).GetEnumerator());
        }
    }
}
