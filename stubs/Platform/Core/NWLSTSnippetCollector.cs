// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class NWLSTSnippetCollector
    {
        public NWLSTSnippetCollector(long nObjId)
        {
        }
        public IList<ISTSnippet> STSnippets { get; set; }

        public object Item { get; set; }
    }
}
