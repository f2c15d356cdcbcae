// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileUtilities4 : PELTELOR.ElreVia.LanguageModelUtilities.ICompileUtilities3
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocationInformation GetInformationForDataLocation(System.Guid applicationGuid, PELTELOR.ElreVia.Core.LanguageModel.IDataLocation locationPOU, PELTELOR.ElreVia.Core.LanguageModel.IDataLocation locationInstance, PELTELOR.ElreVia.Core.Online.ICallStackEntry2 csOldEntry, bool bNoBPLocation);
    }
}
