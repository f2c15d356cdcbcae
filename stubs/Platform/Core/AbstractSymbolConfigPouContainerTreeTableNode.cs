// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class AbstractSymbolConfigPouContainerTreeTableNode
    {
        public PELTELOR.ElreVia.Core.IPOUChildren POUChildren { get; set; }

        public PELTELOR.ElreVia.Core.INameSpaceChildren NameSpaceChildren { get; set; }
    }
}
