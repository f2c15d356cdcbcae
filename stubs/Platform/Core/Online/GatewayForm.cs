// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class GatewayForm
    {
        public static System.Guid GUID_DRIVER_TCP { get; set; }

        public GatewayForm()
        {
        }
        public PELTELOR.ElreVia.Core.Online.IGatewayDriverItem GatewayDriverItem { get; set; }

        public string GatewayName { get; set; }

        public PELTELOR.ElreVia.Core.NetworkNode GatewayNetworkNode { get; set; }

        public System.Windows.Forms.DialogResult ShowDialog(object frameForm)
        {
            throw new System.NotImplementedException();
        }

        public void Initialize(PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel networkModel, PELTELOR.ElreVia.Core.GatewayNetworkNode arg1)
        {
            throw new System.NotImplementedException();
        }
    }
}
