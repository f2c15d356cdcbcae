// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElemCreator2 : IVisualElemCreator
    {
        void AddInputAction(IInputActionCreator iac, string stEvent);
    }
}
