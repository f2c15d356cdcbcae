// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IEnumGatewayFlags
    {
        GatewayFlags IsGroup { get; }
    }
}
