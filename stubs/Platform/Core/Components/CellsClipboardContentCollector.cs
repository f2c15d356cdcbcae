// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class CellsClipboardContentCollector
    {
        public CellsClipboardContentCollector(PELTELOR.ElreVia.CFCEditor.ICFCViewModel adapter)
        {
        }
        public PELTELOR.ElreVia.CFCObject.ICFCItem[] ItemsToCopy { get; set; }
    }
}
