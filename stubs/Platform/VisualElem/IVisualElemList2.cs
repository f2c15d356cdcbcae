// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemList2 : PELTELOR.ElreVia.VisualElem.IVisualElemList, System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.VisualElem.IVisualElem>
    {
        void Update(PELTELOR.ElreVia.Core.VisualUpdateFlags useEditor);

        void UpdateGlobalTextList(object globalTextListIn);
    }
}
