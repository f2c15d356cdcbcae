using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class UsrPrmSection
    {
        public UsrPrmSection(AbstractTreeTableModel arg0, SercosParameter arg1, UsrPrmSection parent)
        {
        }
        public SercosPropritarySection Section { get; set; }

        public int GetIndex(UsrPrmSection section)
        {
            throw new NotImplementedException();
        }
    }
}
