// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICompileUtilities2 : PELTELOR.ElreVia.LanguageModelUtilities.ICompileUtilities
    {
        PELTELOR.ElreVia.Core.LanguageModel.IDataLocationInformation GetInformationForDataLocation(System.Guid applicationGuid, PELTELOR.ElreVia.Core.LanguageModel.IDataLocation locationPOU, PELTELOR.ElreVia.Core.LanguageModel.IDataLocation locationInstance, bool arg3);
    }
}
