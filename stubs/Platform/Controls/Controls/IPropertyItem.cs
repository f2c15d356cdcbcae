// Stand-in for the platform (declared from what its callers use): the item of a property node,
// which the property view reads as its IPropertyViewItem.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Controls.Controls
{
    public interface IPropertyItem : IPropertyViewItem
    {
        new ITreeTableViewEditorFactory EditorFactory { get; set; }

        new PELTELOR.ElreVia.Core.IPropertyObjectWrapper ObjectWrapper { get; set; }

        new PropertyType Type { get; set; }

        new PropertyAccess Access { get; set; }
    }
}
