// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Components
{
    public class DongleListModel : AbstractTreeTableModel
    {
        public DongleListModel()
        {
        }
        public void Load(IDongleEncryption dongleEncryption)
        {
            throw new NotImplementedException();
        }
    }
}
