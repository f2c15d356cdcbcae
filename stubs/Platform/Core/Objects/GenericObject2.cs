// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class GenericObject2
    {
        public virtual void AfterDeserialize() { }

        public virtual string Clone() { throw new System.NotImplementedException(); }

        public virtual void BeforeSerialize() { }

        public virtual void AfterClone() { }

        public virtual void BeforeSerialize(PELTELOR.ElreVia.Core.IArchiveVersionInfo info) { }

        public virtual void SetSerializableValue(string stValueName, object value, PELTELOR.ElreVia.Core.IArchiveReporter reporter) { }

        public PELTELOR.ElreVia.Core.Objects.IKindOfArea KindOfArea { get; set; }

        public PELTELOR.ElreVia.Core.ITraceObjectFactory TraceObjectFactory { get; set; }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IPropertyTreeUtilities PropertyTreeUtilities { get; set; }

        public object PairH { get; set; }

        public object Engine { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IBPImages BPImages { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ISeldelio Seldelio { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IVisuParameterAttributes VisuParameterAttributes { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IInterprocessReliableRepositoryEvents InterprocessReliableRepositoryEvents { get; set; }

        public object Objects { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ISnippetTag SnippetTag { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ITranslationProvider TranslationProvider { get; set; }

        public PELTELOR.ElreVia.Core.Objects.INWLSystemInterface NWLSystemInterface { get; set; }

        public PELTELOR.ElreVia.Core.Objects.INetworkOperation NetworkOperation { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IProjectAttributes ProjectAttributes { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IAdditionalFlags AdditionalFlags { get; set; }

        public object APrec { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IVisualVisuSizeMode VisualVisuSizeMode { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ICodeAccessSecurity CodeAccessSecurity { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IRelationships Relationships { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IOptionHelper OptionHelper { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ICAMSegmentType CAMSegmentType { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ICAMCompileType CAMCompileType { get; set; }

        public PELTELOR.ElreVia.Core.Objects.ICAMTappetActionType CAMTappetActionType { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IEventTag EventTag { get; set; }

        public void ExecuteOnlineRecipeCommand(string command, string recipe, string param)
        {
            throw new System.NotImplementedException();
        }

        public object GetSerializableValue(string arg0)
        {
            throw new System.NotImplementedException();
        }
        public int Tag { get; set; }
        public System.Collections.ArrayList _ChildOrder { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IMessageType MessageType { get; set; }

        public static object SoftParameterEnumDelimiter { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IStrings Strings { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IModels Models { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.ICommon Common { get; set; }

        public static object GetGeneratorData(int handle)
        {
            throw new System.NotImplementedException();
        }
    }
}
