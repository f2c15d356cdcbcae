// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IEditorViewFactory
    {
        System.Drawing.Icon SmallIcon { get; }

        bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes);
    }
}
