// Stand-in for the platform (declared from what its callers use): an editor view factory whose
// views do not block the frame.

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IModelessEditorViewFactory : IEditorViewFactory
    {
    }
}
