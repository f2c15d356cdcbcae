// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class SFCItem
    {
        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_ACTIONS { get; set; }

        public static PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TIMES { get; set; }
        public object IdParent { get; set; }
    }
}
