// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewItem
    {
        object DataObject { get; set; }

        object Tag { get; set; }

        PropertyViewAccess Access { get; set; }

        IPropertyViewObjectWrapper ObjectWrapper { get; set; }

        PropertyViewType Type { get; set; }

        Guid RendererGuid { get; set; }

        IPropertyViewRendererFactory RendererFactory { get; set; }

        string Category { get; set; }

        string Description { get; set; }

        string Name { get; set; }

        IPropertyViewEditorFactory EditorFactory { get; set; }

        Guid EditorGuid { get; set; }
    }
}
