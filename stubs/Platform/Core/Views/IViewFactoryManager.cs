// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IViewFactoryManager
    {
        PELTELOR.ElreVia.Core.Views.IViewFactory GetViewFactory(System.Guid factoryGuid);

        PELTELOR.ElreVia.Core.Views.IEditorViewFactory GetEditorViewFactory(System.Guid factoryGuid);

        System.Guid GetDefaultEditorViewFactory(System.Type objectType, System.Type[] embeddedObjectTypes);
        System.Guid[] GetEditorViewFactories(System.Type type, System.Type[] embeddedTypes);
    }
}
