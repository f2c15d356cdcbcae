// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Base of the archivable objects: its values are the fields and properties that carry a
    /// [DefaultSerialization] attribute, in this class and its bases.
    /// </summary>
    public class GenericObject2 : IArchivable
    {
        static readonly Dictionary<Type, Dictionary<string, MemberInfo>> s_members = new Dictionary<Type, Dictionary<string, MemberInfo>>();

        static Dictionary<string, MemberInfo> SerializableMembers(Type type)
        {
            lock (s_members)
            {
                Dictionary<string, MemberInfo> members;
                if (s_members.TryGetValue(type, out members))
                    return members;
                members = new Dictionary<string, MemberInfo>();
                const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MemberInfo member in t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags)))
                    {
                        foreach (DefaultSerializationAttribute attribute in member.GetCustomAttributes(typeof(DefaultSerializationAttribute), false))
                        {
                            if (attribute.ValueName != null && !members.ContainsKey(attribute.ValueName))
                                members[attribute.ValueName] = member;
                        }
                    }
                }
                s_members[type] = members;
                return members;
            }
        }

        public virtual string[] SerializableValueNames
        {
            get { return SerializableMembers(GetType()).Keys.ToArray(); }
        }

        /// <summary>The value archived under the name, or null for a name this class does not archive.</summary>
        public virtual object GetSerializableValue(string stValueName)
        {
            MemberInfo member;
            if (!SerializableMembers(GetType()).TryGetValue(stValueName, out member))
                return null;
            FieldInfo field = member as FieldInfo;
            return field != null ? field.GetValue(this) : ((PropertyInfo)member).GetValue(this, null);
        }

        /// <summary>Sets the value archived under the name; a name this class does not archive is ignored.</summary>
        public virtual void SetSerializableValue(string stValueName, object value)
        {
            MemberInfo member;
            if (!SerializableMembers(GetType()).TryGetValue(stValueName, out member))
                return;
            FieldInfo field = member as FieldInfo;
            Type type = field != null ? field.FieldType : ((PropertyInfo)member).PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
                value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
            if (field != null)
                field.SetValue(this, value);
            else
                ((PropertyInfo)member).SetValue(this, value, null);
        }

        public virtual void AfterDeserialize() { }

        public virtual string Clone() { throw new NotImplementedException(); }

        public virtual void BeforeSerialize() { }

        public virtual void AfterClone() { }

        public virtual void BeforeSerialize(IArchiveVersionInfo info) { }

        public virtual void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter) { }

        public IKindOfArea KindOfArea { get; set; }

        public ITraceObjectFactory TraceObjectFactory { get; set; }

        public IPropertyTreeUtilities PropertyTreeUtilities { get; set; }

        public object PairH { get; set; }

        public object Engine { get; set; }

        public IBPImages BPImages { get; set; }

        public ISeldelio Seldelio { get; set; }

        public IVisuParameterAttributes VisuParameterAttributes { get; set; }

        public IInterprocessReliableRepositoryEvents InterprocessReliableRepositoryEvents { get; set; }

        public object Objects { get; set; }

        public ISnippetTag SnippetTag { get; set; }

        public ITranslationProvider TranslationProvider { get; set; }

        public INWLSystemInterface NWLSystemInterface { get; set; }

        public INetworkOperation NetworkOperation { get; set; }

        public IProjectAttributes ProjectAttributes { get; set; }

        public IAdditionalFlags AdditionalFlags { get; set; }

        public object APrec { get; set; }

        public IVisualVisuSizeMode VisualVisuSizeMode { get; set; }

        public ICodeAccessSecurity CodeAccessSecurity { get; set; }

        public IRelationships Relationships { get; set; }

        public IOptionHelper OptionHelper { get; set; }

        public ICAMSegmentType CAMSegmentType { get; set; }

        public ICAMCompileType CAMCompileType { get; set; }

        public ICAMTappetActionType CAMTappetActionType { get; set; }

        public IEventTag EventTag { get; set; }

        public void ExecuteOnlineRecipeCommand(string command, string recipe, string param)
        {
            throw new NotImplementedException();
        }

        public int Tag { get; set; }
        public ArrayList _ChildOrder { get; set; }

        public static IMessageType MessageType { get; set; }

        public static object SoftParameterEnumDelimiter { get; set; }

        public static IModels Models { get; set; }

        public static object GetGeneratorData(int handle)
        {
            throw new NotImplementedException();
        }
    }
}
