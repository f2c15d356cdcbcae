// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class NWLSTSnippetCollector
    {
        public NWLSTSnippetCollector(long nObjId)
        {
        }
        public System.Collections.Generic.IList<PELTELOR.ElreVia.Core.Objects.ISTSnippet> STSnippets { get; set; }

        public object Item { get; set; }
    }
}
