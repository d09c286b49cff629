/*
 * Maps each DependencyObjectType to an object. Types whose Id is below the constructor's count
 * live in a flat array indexed by Id. All other types go to a dictionary that is created on the
 * first such write. Every write also records the type in ActiveDTypes. Clear empties the array and
 * the dictionary, and resets the recorded ActiveDTypes slots to default and their count to zero.
 */
using System.Collections.Generic;
 
namespace Dornezo.Windows
{
    internal class DTypeMap
    {
        private object[] entries;
        private int entriesCount;
        private Dictionary<DependencyObjectType, object> overflow;
        private ItemStructList<DependencyObjectType> activeDTypes;
 
        public DTypeMap(int entryCount)
        {
            entriesCount = entryCount;
            entries = new object[entriesCount];
            ActiveDTypes = new ItemStructList<DependencyObjectType>(128);
        }
 
        public ItemStructList<DependencyObjectType> ActiveDTypes
        {
            get { return activeDTypes; }
            private set { activeDTypes = value; }
        }
 
        public object this[DependencyObjectType dependencyType]
        {
            get
            {
                // For example, with entryCount 10, Id 3 reads entries[3] and Id 12 is looked up in
                // overflow; a type that was never set yields null on both paths.
                if (dependencyType.Id < entriesCount)
                {
                    return entries[dependencyType.Id];
                }
                else if (overflow != null && overflow.ContainsKey(dependencyType))
                {
                    return overflow[dependencyType];
                }
 
                return null;
            }
            set
            {
                if (dependencyType.Id < entriesCount)
                {
                    entries[dependencyType.Id] = value;
                }
                else
                {
                    if (overflow == null)
                    {
                        overflow = new Dictionary<DependencyObjectType, object>();
                    }
                    overflow[dependencyType] = value;
                }
                // This runs for both storage paths, and also when the value written is null.
                activeDTypes.Add(dependencyType);
            }
        }
 
        public void Clear()
        {
            for (int i = 0; i < entriesCount; ++i)
            {
                entries[i] = null;
            }
            for (int i = 0; i < ActiveDTypes.Count; i++)
            {
                ActiveDTypes.List[i] = default(DependencyObjectType);
            }
            activeDTypes.Count = 0;
            if (overflow != null)
            {
                overflow.Clear();                            
            }
        }
    }
}
