// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantCategoryModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        public InputAssistantCategoryModel(PELTELOR.ElreVia.InputAssistant.IInputAssistantTarget target, object assistantScope)
        {
        }
        public System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.InputAssistant.IInputAssistantCategory> Categories { get; set; }

        public void ClearRootNodes()
        {
            throw new System.NotImplementedException();
        }
    }
}
