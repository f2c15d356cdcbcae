// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantCategoryNode
    {
        public PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory Category { get; set; }
    }
}
