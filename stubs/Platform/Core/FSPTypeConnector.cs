// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class FSPTypeConnector
    {
        public string Direction { get; set; }

        public System.Collections.IEnumerable Interface { get; set; }
    }
}
