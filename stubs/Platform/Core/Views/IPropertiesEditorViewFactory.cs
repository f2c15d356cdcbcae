// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Makes the page that shows an object's properties in the properties dialog.</summary>
    public interface IPropertiesEditorViewFactory : IEditorViewFactory
    {
        IPropertiesEditorView Create(IMetaObjectStub mos);
    }
}
