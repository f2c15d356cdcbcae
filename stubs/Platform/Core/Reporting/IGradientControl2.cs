// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Reporting
{
    public interface IGradientControl2 : PELTELOR.ElreVia.Controls.Controls.IGradientControl
    {
    }
}
