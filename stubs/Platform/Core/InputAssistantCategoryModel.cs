// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Core
{
    public class InputAssistantCategoryModel : AbstractTreeTableModel
    {
        public InputAssistantCategoryModel(IInputAssistantTarget target, object assistantScope)
        {
        }
        public IEnumerable<IInputAssistantCategory> Categories { get; set; }

        public void ClearRootNodes()
        {
            throw new NotImplementedException();
        }
    }
}
