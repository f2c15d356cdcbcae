// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// Whether the object (or, for a Type, that type) implements the interface of that full name.
        /// </summary>
        public static bool CheckImplementsInterface(this object obj, string fullName)
        {
            if (obj == null || fullName == null)
                return false;
            Type type = obj as Type ?? obj.GetType();
            return type.GetInterface(fullName) != null;
        }
    }
}
