// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core
{
    public class AddOnModel : AbstractTreeTableModel
    {
        public AddOnModel()
        {
        }
        public void Refill(IEnumerable<MissingTypeInformation2> missingTypes)
        {
            throw new NotImplementedException();
        }
    }
}
