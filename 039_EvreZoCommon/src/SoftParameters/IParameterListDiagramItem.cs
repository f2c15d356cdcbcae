/*
 * A diagram item for a parameter list: it links to a soft menu by id, holds child menus and
 * parameter nodes in observable collections, and keeps its parent menu as object and id.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IParameterListDiagramItem : IDiagramItem, IHasMacroId, INotifyPropertyChanged
    {
        int SoftMenuId { get; set; }

        ObservableCollection<ISoftMenu> SoftMenuChildren { get; }

        ObservableCollection<IDataElementNode> ParameterChildren { get; }

        ISoftMenu ParentMenu { get; set; }

        int ParentMenuId { get; set; }
    }
}
