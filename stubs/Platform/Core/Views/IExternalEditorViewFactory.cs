// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>An editor view factory that handles the object itself (opens no view in the frame).</summary>
    public interface IExternalEditorViewFactory : IEditorViewFactory
    {
        void Create(IMetaObjectStub mos);
    }
}
