// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.InputAssistant
{
    public interface IVariablesInputAssistantCategory2 : IVariablesInputAssistantCategory
    {
        void SetFilter(Filter filter);
    }
}
