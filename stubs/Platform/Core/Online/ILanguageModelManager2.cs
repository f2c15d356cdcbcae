// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILanguageModelManager2 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager
    {
        object GetCompileContext(System.Guid applicationGuidForDevice);

        object GetReferenceContextIfAvailable(System.Guid appGuid);

        System.Guid GetApplicationGuidByName(object arg0);
    }
}
