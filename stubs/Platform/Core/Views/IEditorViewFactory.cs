// Stand-in for the platform's views: creates the editor view for objects of the types it accepts.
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
