// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public delegate void ManagedLibraryEventHandler(object sender, ManagedLibraryEventArgs e);
}
