// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public class SFCItem
    {
        public static IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_ACTIONS { get; set; }

        public static IInputAssistantCategory[] INPUT_ASSISTANT_CATEGORIES_TIMES { get; set; }
        public object IdParent { get; set; }
    }
}
