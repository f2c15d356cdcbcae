// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class GenericObject2
    {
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

        public object GetSerializableValue(string arg0)
        {
            throw new NotImplementedException();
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
