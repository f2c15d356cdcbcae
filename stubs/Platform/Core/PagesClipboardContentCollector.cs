// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class PagesClipboardContentCollector
    {
        public PagesClipboardContentCollector(object adapter)
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCItem[] ItemsToCopy { get; set; }
    }
}
