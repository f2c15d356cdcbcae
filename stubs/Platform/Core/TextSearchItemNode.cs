// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public class TextSearchItemNode
    {
        public IInputAssistantCategory Category { get; set; }

        public IInputAssistantItem Item { get; set; }
    }
}
