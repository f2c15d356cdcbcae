// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyItem
    {
        System.Guid EditorGuid { get; }

        PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditorFactory EditorFactory { get; set; }

        PELTELOR.ElreVia.Controls.Controls.IObjectWrapper ObjectWrapper { get; }

        string Category { get; set; }

        object Type { get; set; }

        string DataObject { get; set; }

        object Access { get; set; }

        string Description { get; set; }

        string Name { get; set; }
    }
}
