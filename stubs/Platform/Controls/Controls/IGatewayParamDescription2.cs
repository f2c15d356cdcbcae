// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IGatewayParamDescription2 : PELTELOR.ElreVia.Core.Online.IGatewayParamDescription
    {
        bool ReadOnly { get; }
    }
}
