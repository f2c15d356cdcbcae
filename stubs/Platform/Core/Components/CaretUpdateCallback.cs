// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public delegate void CaretUpdateCallback(object sender, System.EventArgs e);
}
