// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.Core
{
    public class UsrPrmSection
    {
        public UsrPrmSection(AbstractTreeTableModel arg0, SercosParameter arg1, UsrPrmSection parent)
        {
        }
        public PELTELOR.ElreVia.DeviceObject.ISection Section { get; set; }

        public int GetIndex(UsrPrmSection section)
        {
            throw new NotImplementedException();
        }
    }
}
