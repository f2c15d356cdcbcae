// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IInputActionCreatorFactory
    {
        object CreateInstance(string arg0);
    }
}
