// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ParameterNode
    {
        public ParameterNode(PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel arg0, PELTELOR.ElreVia.Core.Online.IGatewayParamDescription paramDesc)
        {
        }
        public object ParameterId { get; set; }
    }
}
