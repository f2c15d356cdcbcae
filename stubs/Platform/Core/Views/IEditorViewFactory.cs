// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IEditorViewFactory
    {
        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes);
    }
}
