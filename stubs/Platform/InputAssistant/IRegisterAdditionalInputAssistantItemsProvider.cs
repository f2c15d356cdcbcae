// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IRegisterAdditionalInputAssistantItemsProvider
    {
        void SetProvider(IAdditionalInputAssistantItemsProvider provider);
    }
}
