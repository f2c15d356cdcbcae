// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class GenericObject2 : IArchivable
    {
        const System.Reflection.BindingFlags FieldFlags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;

        /// <summary>The fields of this class and its bases that carry [DefaultSerialization], by value name.</summary>
        System.Collections.Generic.Dictionary<string, System.Reflection.FieldInfo> SerializedFields()
        {
            var fields = new System.Collections.Generic.Dictionary<string, System.Reflection.FieldInfo>();
            for (Type t = GetType(); t != null && t != typeof(GenericObject2); t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo field in t.GetFields(FieldFlags | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    foreach (DefaultSerializationAttribute attribute in field.GetCustomAttributes(typeof(DefaultSerializationAttribute), false))
                    {
                        if (!fields.ContainsKey((string)attribute.ValueName))
                            fields.Add((string)attribute.ValueName, field);
                    }
                }
            }
            return fields;
        }

        public string[] SerializableValueNames
        {
            get { return new System.Collections.Generic.List<string>(SerializedFields().Keys).ToArray(); }
        }

        public void SetSerializableValue(string stValueName, object value)
        {
            System.Reflection.FieldInfo field;
            if (SerializedFields().TryGetValue(stValueName, out field))
                field.SetValue(this, value);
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

        public object GetSerializableValue(string stValueName)
        {
            System.Reflection.FieldInfo field;
            return SerializedFields().TryGetValue(stValueName, out field) ? field.GetValue(this) : null;
        }
        public int Tag { get; set; }
        public ArrayList _ChildOrder { get; set; }

        public static IMessageType MessageType { get; set; }

        public static object SoftParameterEnumDelimiter { get; set; }

        public static IStrings Strings { get; set; }

        public static IModels Models { get; set; }

        public static ICommon Common { get; set; }

        public static object GetGeneratorData(int handle)
        {
            throw new NotImplementedException();
        }
    }
}
