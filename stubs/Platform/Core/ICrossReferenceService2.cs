// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICrossReferenceService2 : PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService
    {
        PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode CreateNode(string name, PELTELOR.ElreVia.Core.IAccessInfo2 accessInfo, PELTELOR.ElreVia.Core.LanguageModel.IVariable v, PELTELOR.ElreVia.Core.LanguageModel.ISignature s, PELTELOR.ElreVia.Core.Objects.CrossRefSearchType exact, PELTELOR.ElreVia.Core.LanguageModel.CrossRefOccurence typeCheck, PELTELOR.ElreVia.LanguageModelUtilities.CrossReferenceMatchType code);

        PELTELOR.ElreVia.Core.IAccessInfo2 CreateAccessInfo(PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition sourcePosition, PELTELOR.ElreVia.Core.LanguageModel.AccessFlag access, System.Guid appGuid, System.Guid messageGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ISourcePosition CreateSourcePosition(object handle, System.Guid messageGuid, long rESERVED_POSITION_FOR_NETVAR_EVENT, object positionOffset, short length);
    }
}
