// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.PropertyView
{
    public delegate void PropertyViewModelEventHandler(object sender, PropertyViewModelEventArgs e);
}
