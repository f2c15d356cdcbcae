using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SMPConfigModel : AbstractTreeTableModel
    {
        public SMPConfigModel(TreeTableView parametersTree)
        {
        }
        public void AddNode(uint sLayer, SMPConnection connection)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }
    }
}
