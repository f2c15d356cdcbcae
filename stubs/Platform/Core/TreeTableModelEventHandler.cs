// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate void TreeTableModelEventHandler(object sender, PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs e);
}
