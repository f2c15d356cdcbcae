// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IViewFactoryManager
    {
        IViewFactory GetViewFactory(Guid factoryGuid);

        IEditorViewFactory GetEditorViewFactory(Guid factoryGuid);

        Guid GetDefaultEditorViewFactory(Type objectType, Type[] embeddedObjectTypes);
        Guid[] GetEditorViewFactories(Type type, Type[] embeddedTypes);
    }
}
