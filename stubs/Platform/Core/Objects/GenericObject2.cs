// Stand-in for the platform's generic object base: the fields and properties marked
// [DefaultSerialization] are the object's serializable values, read and written by their value
// names, and Clone copies them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class GenericObject2 : IArchivable, ICloneable
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static readonly Dictionary<Type, Dictionary<string, MemberInfo>> s_members = new Dictionary<Type, Dictionary<string, MemberInfo>>();

        /// <summary>
        /// The serialized members of a type by value name, those of its base types included.
        /// </summary>
        static Dictionary<string, MemberInfo> GetMembers(Type type)
        {
            lock (s_members)
            {
                Dictionary<string, MemberInfo> members;
                if (!s_members.TryGetValue(type, out members))
                {
                    members = new Dictionary<string, MemberInfo>();
                    for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    {
                        foreach (MemberInfo mi in t.GetMembers(Members | BindingFlags.DeclaredOnly))
                        {
                            if (!(mi is FieldInfo || mi is PropertyInfo))
                                continue;
                            foreach (DefaultSerializationAttribute attr in mi.GetCustomAttributes(typeof(DefaultSerializationAttribute), false))
                            {
                                if (!members.ContainsKey(attr.ValueName))
                                    members.Add(attr.ValueName, mi);
                            }
                        }
                    }
                    s_members.Add(type, members);
                }
                return members;
            }
        }

        public virtual string[] SerializableValueNames
        {
            get { return new List<string>(GetMembers(GetType()).Keys).ToArray(); }
        }

        public virtual object GetSerializableValue(string stValueName)
        {
            MemberInfo mi;
            if (!GetMembers(GetType()).TryGetValue(stValueName, out mi))
                throw new ArgumentException("Unknown value name " + stValueName, "stValueName");
            FieldInfo fi = mi as FieldInfo;
            return fi != null ? fi.GetValue(this) : ((PropertyInfo)mi).GetValue(this, null);
        }

        public virtual void SetSerializableValue(string stValueName, object value)
        {
            MemberInfo mi;
            // Values that this version of the object does not know are dropped.
            if (!GetMembers(GetType()).TryGetValue(stValueName, out mi))
                return;
            FieldInfo fi = mi as FieldInfo;
            if (fi != null)
            {
                fi.SetValue(this, Convert(value, fi.FieldType));
                return;
            }
            PropertyInfo pi = (PropertyInfo)mi;
            MethodInfo setter = pi.GetSetMethod(true);
            if (setter != null)
                setter.Invoke(this, new object[] { Convert(value, pi.PropertyType) });
        }

        public virtual void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
        {
            SetSerializableValue(stValueName, value);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type);
        }

        public virtual void BeforeSerialize() { }

        public virtual void BeforeSerialize(IArchiveVersionInfo info)
        {
            BeforeSerialize();
        }

        public virtual void AfterDeserialize() { }

        /// <summary>
        /// A new object of the same type with each serializable value copied as its
        /// [DefaultDuplication] says: shared for the reference kinds, left as the new object has it
        /// for the kinds that copy nothing, else cloned where the value can be cloned.
        /// </summary>
        public virtual object Clone()
        {
            GenericObject2 copy = (GenericObject2)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<string, MemberInfo> entry in GetMembers(GetType()))
            {
                DuplicationMethod method = DuplicationMethod.Deep;
                foreach (DefaultDuplicationAttribute attr in entry.Value.GetCustomAttributes(typeof(DefaultDuplicationAttribute), false))
                    method = attr.Method;
                if (IsNotCopied(method))
                    continue;
                object value = GetSerializableValue(entry.Key);
                ICloneable cloneable = value as ICloneable;
                if (cloneable != null && !(value is string) && !IsShared(method))
                    value = cloneable.Clone();
                copy.SetSerializableValue(entry.Key, value);
            }
            copy.AfterClone();
            return copy;
        }

        static bool IsShared(DuplicationMethod method)
        {
            switch (method)
            {
                case DuplicationMethod.Shallow:
                case DuplicationMethod.ShallowCopy:
                case DuplicationMethod.ShallowObject:
                case DuplicationMethod.Reference:
                case DuplicationMethod.ByReference:
                case DuplicationMethod.ForeignReference:
                case DuplicationMethod.Link:
                case DuplicationMethod.LinkReference:
                case DuplicationMethod.Share:
                case DuplicationMethod.SHARE:
                case DuplicationMethod.Shared:
                case DuplicationMethod.SharedProperty:
                    return true;
                default:
                    return false;
            }
        }

        static bool IsNotCopied(DuplicationMethod method)
        {
            switch (method)
            {
                case DuplicationMethod.None:
                case DuplicationMethod.DoNotDuplicate:
                case DuplicationMethod.Ignore:
                case DuplicationMethod.Skip:
                case DuplicationMethod.Never:
                    return true;
                default:
                    return false;
            }
        }

        public virtual void AfterClone() { }
    }
}
