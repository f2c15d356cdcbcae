// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyItem
    {
        Guid EditorGuid { get; }

        ITreeTableViewEditorFactory EditorFactory { get; set; }

        IObjectWrapper ObjectWrapper { get; }

        string Category { get; set; }

        object Type { get; set; }

        string DataObject { get; set; }

        object Access { get; set; }

        string Description { get; set; }

        string Name { get; set; }
    }
}
