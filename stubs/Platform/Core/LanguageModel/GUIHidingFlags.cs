// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum GUIHidingFlags
    {
        HiddenFlags,
        PARAMETER,
        POU_VARINOUT,
        POU_NOTEBOOK_VARINOUT,
        TYPE_VARINOUT_STRUCT,
        METHOD_VAR_INOUT,
        Editor,
        IntellisenseHidden,
        AllCommonFlags,
        IncompleteOrBuildBreaking,
        OverwriteHiding,
        ForceShow_All,
        InheritedSignatures,
        Properties,
        ReadOnly,
        InstanceList,
        Implicit,
        IntegratedConfig,
        AlwaysHide,
        All,
        HiddenForIA
    }
}
