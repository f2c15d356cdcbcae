// Stand-in for the platform (declared from what its callers use).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Core.Online
{
    public class GatewayForm
    {
        public static Guid GUID_DRIVER_TCP { get; set; }

        public GatewayForm()
        {
        }
        public IGatewayDriverItem GatewayDriverItem { get; set; }

        public string GatewayName { get; set; }

        public NetworkNode GatewayNetworkNode { get; set; }

        public DialogResult ShowDialog(object frameForm)
        {
            throw new NotImplementedException();
        }

        public void Initialize(AbstractTreeTableModel networkModel, GatewayNetworkNode arg1)
        {
            throw new NotImplementedException();
        }
    }
}
