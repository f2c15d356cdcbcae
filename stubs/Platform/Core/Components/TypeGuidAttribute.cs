// Stand-in for the platform's component model: the Guid under which a class is created.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Enum, AllowMultiple = false, Inherited = false)]
    public class TypeGuidAttribute : System.Attribute
    {
        public TypeGuidAttribute(string stGuid)
        {
            Guid = new Guid(stGuid);
        }

        public Guid Guid { get; private set; }

        /// <summary>The attribute of the object's class, or null.</summary>
        public static TypeGuidAttribute FromObject(object obj)
        {
            return obj == null ? null : FromType(obj.GetType());
        }

        /// <summary>The attribute of the type, or null when it has none.</summary>
        public static TypeGuidAttribute FromType(Type type)
        {
            return type == null ? null : (TypeGuidAttribute)System.Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
        }
    }
}
