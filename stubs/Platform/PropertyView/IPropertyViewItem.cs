// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.PropertyView
{
    public interface IPropertyViewItem
    {
        string DataObject { get; set; }

        string Tag { get; set; }

        PELTELOR.ElreVia.PropertyView.PropertyViewAccess Access { get; set; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewObjectWrapper ObjectWrapper { get; set; }

        PELTELOR.ElreVia.PropertyView.PropertyViewType Type { get; set; }

        System.Guid RendererGuid { get; set; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewRendererFactory RendererFactory { get; set; }

        string Category { get; set; }

        string Description { get; set; }

        string Name { get; set; }

        PELTELOR.ElreVia.PropertyView.IPropertyViewEditorFactory EditorFactory { get; set; }

        System.Guid EditorGuid { get; set; }
    }
}
