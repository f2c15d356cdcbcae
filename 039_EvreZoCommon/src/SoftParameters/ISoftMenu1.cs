/*
 * Adds a Children collection of ISoftMenu items alongside ISoftMenu's menu and parameter children.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.ObjectModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftMenu1 : ISoftMenu, IHasMacroId
    {
        ObservableCollection<ISoftMenu> Children { get; }
    }
}
