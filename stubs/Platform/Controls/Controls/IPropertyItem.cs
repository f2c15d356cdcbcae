// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyItem
    {
        Guid EditorGuid { get; }

        ITreeTableViewEditorFactory EditorFactory { get; set; }

        PELTELOR.ElreVia.Core.IPropertyObjectWrapper ObjectWrapper { get; set; }

        string Category { get; set; }

        object Type { get; set; }

        object DataObject { get; set; }

        object Access { get; set; }

        string Description { get; set; }

        string Name { get; set; }
    }
}
