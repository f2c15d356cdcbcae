// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemCreator2 : PELTELOR.ElreVia.VisualElem.IVisualElemCreator
    {
        void AddInputAction(PELTELOR.ElreVia.VisualElem.IInputActionCreator iac, string stEvent);
    }
}
