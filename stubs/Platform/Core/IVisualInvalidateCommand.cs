// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisualInvalidateCommand
    {
        void ExecuteInvalidate(PELTELOR.ElreVia.Core.IOnlineEditorRenderer2 arg0);
    }
}
