// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputAction2 : PELTELOR.ElreVia.VisualElem.IInputAction
    {
        void Load(System.Windows.Forms.Control control, int nProjectHandle, System.Guid gdOwningObject, PELTELOR.ElreVia.VisualElem.IVisualElem elem);
    }
}
