// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class PSChangedEventArgs : System.EventArgs
    {
        public PELTELOR.ElreVia.Core.IPSChange[] Changes { get; set; }
    }
}
