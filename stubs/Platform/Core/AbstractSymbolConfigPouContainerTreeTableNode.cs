// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public class AbstractSymbolConfigPouContainerTreeTableNode
    {
        public IPOUChildren POUChildren { get; set; }

        public INameSpaceChildren NameSpaceChildren { get; set; }
    }
}
