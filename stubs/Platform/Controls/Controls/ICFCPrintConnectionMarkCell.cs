// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface ICFCPrintConnectionMarkCell : IGfxCell
    {
    }
}
