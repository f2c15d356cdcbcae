// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantCategoryNode
    {
        public IInputAssistantCategory Category { get; set; }
    }
}
