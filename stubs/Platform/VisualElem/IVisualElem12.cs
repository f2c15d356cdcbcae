// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElem12 : PELTELOR.ElreVia.VisualElem.IVisualElem11
    {
        void SetEditorContext(PELTELOR.ElreVia.VisualElem.IVisualElemEditiorContext editorContext);
    }
}
