// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine2 : PELTELOR.ElreVia.Core.IEngine
    {
        void UpdateLanguageModel(object projectHandle, object parentObjectGuid);
        void SetMessageService(PELTELOR.ElreVia.Core.Licensing.MessageService arg0);
    }
}
