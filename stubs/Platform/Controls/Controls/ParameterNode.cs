// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class ParameterNode
    {
        public ParameterNode(AbstractTreeTableModel arg0, IGatewayParamDescription paramDesc)
        {
        }
        public object ParameterId { get; set; }
    }
}
