using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Menu node in the older model; either a group or, when IsParameter is true, a reference to a
    /// parameter by ParameterTag.
    /// </summary>
    [ReleasedInterface]
    public interface ISoftMenu : IHasMacroId, INotifyPropertyChanged
    {
        int Id { get; set; }

        string Name { get; set; }

        bool IsParameter { get; set; }

        /// <summary>
        /// Null marks a top-level menu.
        /// </summary>
        int? ParentId { get; set; }

        /// <summary>
        /// Used only when IsParameter is true, to find the linked parameter.
        /// </summary>
        int ParameterTag { get; set; }

        bool IsExpanded { get; set; }

        // Only supports one level of grouping. Could create a non-sensical mess if children are parameters and try to contain other children
        IDataElementNode DataElementNode { get; }

        ISoftMenu ParentMenu { get; set; }

        ObservableCollection<ISoftMenu> MenuChildren { get; }

        ObservableCollection<ISoftMenu> ParameterChildren { get; }

        /// <summary>
        /// Replaced by validity masks per menu type; kept for compatibility.
        /// </summary>
        [Obsolete]
        SoftMenuType SoftMenuType { get; set; }

        Guid SoftMenuGuid { get; set; }

        /// <summary>
        /// Flagged menus are still held in the collections until they are removed.
        /// </summary>
        bool MarkedForDeletion { get; set; }

        string VarGlobalName { get; set; }

        // IMPORTANT: WRITE ONLY. This must be set during Read and is used
        // to link menus to parameters.
        IParameterSetProvider ParameterSetProvider { set; }
    }
}
