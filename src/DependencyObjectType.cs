/*
 * Stands for a CLR type in the class-handler tables. FromSystemType returns one instance per type,
 * creating it (and those of its base types) on first use and numbering each with the next Id, so
 * that DTypeMap can index its flat array by Id. BaseType links each type to its base type's
 * instance, which IsSubclassOf walks.
 */
using System;
using System.Collections.Generic;

namespace Dornezo.Windows
{
    /// <summary>
    /// Represents a CLR type, numbered for fast lookup of the class handlers registered for it.
    /// </summary>
    public sealed class DependencyObjectType
    {
        private static readonly Dictionary<Type, DependencyObjectType> typesFromSystemType = new Dictionary<Type, DependencyObjectType>();
        private static readonly object synchronized = new object();
        private static int typeCount;

        private int id;
        private Type systemType;
        private DependencyObjectType baseType;

        private DependencyObjectType()
        {
        }

        /// <summary>
        /// Gets the number given to this type; numbers start at 0 in the order the types are first seen.
        /// </summary>
        public int Id
        {
            get { return this.id; }
        }

        /// <summary>
        /// Gets the CLR type this instance stands for.
        /// </summary>
        public Type SystemType
        {
            get { return this.systemType; }
        }

        /// <summary>
        /// Gets the instance of the base type, or null for a type without a base type.
        /// </summary>
        public DependencyObjectType BaseType
        {
            get { return this.baseType; }
        }

        /// <summary>
        /// Returns the one instance that stands for the given CLR type, creating it on first use.
        /// </summary>
        /// <param name="systemType">The CLR type.</param>
        /// <returns>The instance for <paramref name="systemType"/>.</returns>
        public static DependencyObjectType FromSystemType(Type systemType)
        {
            lock (synchronized)
            {
                DependencyObjectType type;
                if (!typesFromSystemType.TryGetValue(systemType, out type))
                {
                    type = new DependencyObjectType();
                    type.systemType = systemType;
                    if (systemType.BaseType != null)
                    {
                        type.baseType = FromSystemType(systemType.BaseType);
                    }
                    type.id = typeCount++;
                    typesFromSystemType[systemType] = type;
                }
                return type;
            }
        }

        /// <summary>
        /// Tells whether this type derives, directly or not, from the given type.
        /// </summary>
        /// <param name="dependencyObjectType">The possible base type.</param>
        /// <returns>true when <paramref name="dependencyObjectType"/> is among this type's base types.</returns>
        public bool IsSubclassOf(DependencyObjectType dependencyObjectType)
        {
            for (DependencyObjectType type = this.baseType; type != null; type = type.baseType)
            {
                if (type == dependencyObjectType)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
