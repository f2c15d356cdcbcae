// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantItemNode
    {
        public PELTELOR.ElreVia.InputAssistant.IInputAssistantItem Item { get; set; }
    }
}
