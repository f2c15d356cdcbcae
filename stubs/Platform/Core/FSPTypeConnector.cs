// Stand-in for the platform (declared from what its callers use).
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class FSPTypeConnector
    {
        public string Direction { get; set; }

        public IEnumerable Interface { get; set; }
    }
}
