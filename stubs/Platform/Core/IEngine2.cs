// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Licensing;

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine2 : IEngine
    {
        void UpdateLanguageModel(object projectHandle, object parentObjectGuid);
        void SetMessageService(MessageService arg0);
    }
}
