// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LibManObject
{
    public class ManagedLibraryEventArgs : System.EventArgs
    {
        public ManagedLibraryEventArgs(object result, PELTELOR.ElreVia.Core.Objects.GenericObject2 arg1)
        {
        }
        public PELTELOR.ElreVia.LibManObject.IManagedLibraryRepository Repository { get; set; }

        public PELTELOR.ElreVia.LibManObject.IManagedLibrary Library { get; set; }
    }
}
