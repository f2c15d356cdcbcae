// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ObjectMovedEventArgs : System.EventArgs
    {
        public System.Guid ObjectGuid { get; set; }

        public int ProjectHandle { get; set; }
    }
}
