// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core
{
    public class PagesClipboardContentCollector
    {
        public PagesClipboardContentCollector(object adapter)
        {
        }
        public ICFCItem[] ItemsToCopy { get; set; }
    }
}
