/*
 * A node of the soft menu tree with id, previous id, sort index, parent id and node type, owning
 * its child nodes. FilterByApplicationNo, SoftValidityRule, ShowSoftMenu and ShowSoftMenuOpaquely
 * describe its visibility per application.
 */
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface ISoftMenuNew : INotifyPropertyChanged
    {
        int Id { get; set; }

        int OldId { get; set; }

        int Index { get; set; }

        string Name { get; set; }

        bool IsParameter { get; set; }

        /// <summary>
        /// ParentId is a plain int here, unlike the nullable ParentId of ISoftMenu.
        /// </summary>
        int ParentId { get; set; }

        int ParameterTag { get; set; }

        bool IsExpanded { get; set; }

        Guid SoftMenuGuid { get; set; }

        /// <summary>
        /// VarGlobalName has no setter on this interface, while ISoftMenu lets callers set it.
        /// </summary>
        string VarGlobalName { get; }

        SoftMenuType NodeType { get; set; }

        void FilterByApplicationNo(int applicationNo);

        UInt32 MenuSignature { get; }

        ObservableCollection<ISoftMenuNew> Children { get; }

        // IMPORTANT: WRITE ONLY. This must be set during Read and is used
        // to link menus to parameters.
        IParameterSetProvider ParameterSetProvider { set; }

        IDataElementNode DataElementNode { get; }

        ISoftValidity SoftValidityRule { get; set; }
        bool ShowSoftMenu { get; }
        bool ShowSoftMenuOpaquely { get; }
    }
}
