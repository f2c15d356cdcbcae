// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LineChangeCommittedEventArgs : System.EventArgs
    {
        public int Line { get; set; }
    }
}
