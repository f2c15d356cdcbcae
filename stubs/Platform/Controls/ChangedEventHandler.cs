// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls
{
    public delegate void ChangedEventHandler(object sender, System.EventArgs e);
}
