// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class TextSearchItemNode
    {
        public PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory Category { get; set; }

        public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem Item { get; set; }
    }
}
