// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;

namespace PELTELOR.ElreVia.Core.Components
{
    public class CellsClipboardContentCollector
    {
        public CellsClipboardContentCollector(ICFCViewModel adapter)
        {
        }
        public ICFCItem[] ItemsToCopy { get; set; }
    }
}
