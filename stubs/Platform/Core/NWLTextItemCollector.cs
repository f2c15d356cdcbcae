// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NWLTextItemCollector
    {
        public NWLTextItemCollector()
        {
        }
        public PELTELOR.ElreVia.Core.Objects.SearchableTextBlock[] Result { get; set; }
    }
}
