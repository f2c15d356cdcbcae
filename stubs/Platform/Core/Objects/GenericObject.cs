// Stand-in for the platform's serializable base: the values of the fields and properties marked
// [DefaultSerialization] are the object's serializable values, and Clone copies them as their
// [DefaultDuplication] says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Finds each type's marked members once, walking up its bases so a derived member wins a
    /// repeated value name, and caches them in a locked static map. SetSerializableValue skips
    /// unknown names and passes values through ConvertValue, which rebuilds lists as arrays or list
    /// types and converts enums and IConvertible numbers. Clone starts from MemberwiseClone, then
    /// resets each marked field and readable, writable, non-indexed property on the copy:
    /// reference-like methods keep the value, skip-like ones give the default, new-like ones a new
    /// Guid for a Guid, and the rest go through DeepCopy. CompareTo orders by full type name, then
    /// identity hash.
    /// </summary>
    [Serializable]
    public class GenericObject : IGenericObject
    {
        const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, Dictionary<string, MemberInfo>> s_members = new Dictionary<Type, Dictionary<string, MemberInfo>>();

        /// <summary>The [DefaultSerialization] members of the type and its bases, by value name.</summary>
        static Dictionary<string, MemberInfo> GetMembers(Type type)
        {
            lock (s_members)
            {
                Dictionary<string, MemberInfo> members;
                if (s_members.TryGetValue(type, out members))
                    return members;
                members = new Dictionary<string, MemberInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MemberInfo member in t.GetFields(MEMBER_FLAGS).Cast<MemberInfo>().Concat(t.GetProperties(MEMBER_FLAGS)))
                    {
                        var attribute = (DefaultSerializationAttribute)System.Attribute.GetCustomAttribute(member, typeof(DefaultSerializationAttribute), false);
                        if (attribute != null && !members.ContainsKey(attribute.ValueName))
                            members[attribute.ValueName] = member;
                    }
                }
                s_members[type] = members;
                return members;
            }
        }

        MemberInfo GetMember(string stValueName)
        {
            MemberInfo member;
            if (stValueName == null || !GetMembers(GetType()).TryGetValue(stValueName, out member))
                return null;
            return member;
        }

        static Type MemberType(MemberInfo member)
        {
            var field = member as FieldInfo;
            return field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
        }

        static object GetValue(MemberInfo member, object target)
        {
            var field = member as FieldInfo;
            return field != null ? field.GetValue(target) : ((PropertyInfo)member).GetValue(target, null);
        }

        static void SetValue(MemberInfo member, object target, object value)
        {
            var field = member as FieldInfo;
            if (field != null)
                field.SetValue(target, value);
            else
                ((PropertyInfo)member).SetValue(target, value, null);
        }

        public virtual string[] SerializableValueNames
        {
            get { return GetMembers(GetType()).Keys.ToArray(); }
        }

        public virtual object GetSerializableValue(string stValueName)
        {
            MemberInfo member = GetMember(stValueName);
            if (member == null)
                throw new ArgumentException("Unknown serializable value: " + stValueName, "stValueName");
            return GetValue(member, this);
        }

        /// <summary>A value that the object does not know (stored by another version) is left out.</summary>
        public virtual void SetSerializableValue(string stValueName, object value)
        {
            MemberInfo member = GetMember(stValueName);
            if (member != null)
                SetValue(member, this, ConvertValue(value, MemberType(member)));
        }

        /// <summary>Fits a value read back to the member's type (an array to a list, a number to another width).</summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsArray && value is IList)
            {
                var list = (IList)value;
                Array array = Array.CreateInstance(type.GetElementType(), list.Count);
                for (int i = 0; i < list.Count; i++)
                    array.SetValue(ConvertValue(list[i], type.GetElementType()), i);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type) && value is IEnumerable && !type.IsAbstract && !type.IsInterface)
            {
                var list = (IList)Activator.CreateInstance(type);
                Type elementType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                foreach (object item in (IEnumerable)value)
                    list.Add(ConvertValue(item, elementType));
                return list;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return Enum.ToObject(target, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                return Convert.ChangeType(value, target);
            return value;
        }

        public virtual void BeforeSerialize()
        {
        }

        public virtual void AfterDeserialize()
        {
        }

        /// <summary>Called on the copy after Clone has copied the members.</summary>
        public virtual void AfterClone()
        {
        }

        public virtual object Clone()
        {
            return DuplicateInto((GenericObject)MemberwiseClone());
        }

        /// <summary>Sets the copy's members as their [DefaultDuplication] says, then lets it know it is a clone.</summary>
        GenericObject DuplicateInto(GenericObject copy)
        {
            var done = new HashSet<MemberInfo>();
            for (Type t = GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo member in t.GetFields(MEMBER_FLAGS).Cast<MemberInfo>().Concat(t.GetProperties(MEMBER_FLAGS)))
                {
                    var duplication = (DefaultDuplicationAttribute)System.Attribute.GetCustomAttribute(member, typeof(DefaultDuplicationAttribute), false);
                    if (duplication == null && !System.Attribute.IsDefined(member, typeof(DefaultSerializationAttribute), false))
                        continue;
                    var property = member as PropertyInfo;
                    if (property != null && (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0))
                        continue;
                    if (!done.Add(member))
                        continue;
                    object value = GetValue(member, this);
                    SetValue(member, copy, Duplicate(value, MemberType(member), duplication == null ? DuplicationMethod.Deep : duplication.Method));
                }
            }
            copy.AfterClone();
            return copy;
        }

        static object Duplicate(object value, Type type, DuplicationMethod method)
        {
            switch (method)
            {
                case DuplicationMethod.Shallow:
                case DuplicationMethod.ShallowCopy:
                case DuplicationMethod.ShallowObject:
                case DuplicationMethod.Reference:
                case DuplicationMethod.ByReference:
                case DuplicationMethod.Share:
                case DuplicationMethod.SHARE:
                case DuplicationMethod.Shared:
                case DuplicationMethod.SharedProperty:
                case DuplicationMethod.Link:
                case DuplicationMethod.LinkReference:
                case DuplicationMethod.ForeignReference:
                case DuplicationMethod.ResolvesReferences:
                    return value;
                case DuplicationMethod.None:
                case DuplicationMethod.DoNotDuplicate:
                case DuplicationMethod.Ignore:
                case DuplicationMethod.Skip:
                case DuplicationMethod.Never:
                    return type.IsValueType ? Activator.CreateInstance(type) : null;
                case DuplicationMethod.New:
                case DuplicationMethod.Unique:
                case DuplicationMethod.UniqueGuid:
                case DuplicationMethod.ProjectUnique:
                    if (value is Guid)
                        return Guid.NewGuid();
                    return DeepCopy(value);
                default:
                    return DeepCopy(value);
            }
        }

        /// <summary>Copies arrays, lists, dictionaries and cloneable objects; values and other objects stay.</summary>
        internal static object DeepCopy(object value)
        {
            if (value == null || value is string || value.GetType().IsValueType || value is Type)
                return value;
            // A deep copy of an object that clones as this class does is a new object of its class
            // with its members duplicated, so that it shares no state built from them (buffers,
            // caches) with the original.
            var generic = value as GenericObject;
            if (generic != null && generic.GetType().GetMethod("Clone", Type.EmptyTypes).DeclaringType == typeof(GenericObject)
                && generic.GetType().GetConstructor(MEMBER_FLAGS & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
                return generic.DuplicateInto((GenericObject)Activator.CreateInstance(generic.GetType(), true));
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(DeepCopy(array.GetValue(i)), i);
                }
                return copy;
            }
            ConstructorInfo ctor = value is IGenericObject ? null : value.GetType().GetConstructor(Type.EmptyTypes);
            if (ctor != null && value is IDictionary)
            {
                var copy = (IDictionary)ctor.Invoke(null);
                foreach (DictionaryEntry entry in (IDictionary)value)
                    copy[DeepCopy(entry.Key)] = DeepCopy(entry.Value);
                return copy;
            }
            if (ctor != null && value is IList)
            {
                var copy = (IList)ctor.Invoke(null);
                foreach (object item in (IList)value)
                    copy.Add(DeepCopy(item));
                return copy;
            }
            if (value is ICloneable)
                return ((ICloneable)value).Clone();
            return value;
        }

        /// <summary>Orders objects by their type name; equal for the same object.</summary>
        public virtual int CompareTo(object obj)
        {
            if (ReferenceEquals(obj, this))
                return 0;
            if (obj == null)
                return 1;
            int n = string.CompareOrdinal(GetType().FullName, obj.GetType().FullName);
            return n != 0 ? n : RuntimeHelpersHash(this).CompareTo(RuntimeHelpersHash(obj));
        }

        static int RuntimeHelpersHash(object obj)
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }
}
