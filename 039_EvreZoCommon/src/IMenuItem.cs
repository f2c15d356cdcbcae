using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
	/// <summary>
    /// The Seldelio.Ap.Common MenuItem 
    /// This menu item defines a version 1 style menu item
    /// 
    /// For a version 2 menu item use the IMenuItem1.
	/// </summary>
    [ReleasedInterface]
    public interface IMenuItem 
    {

        /// <summary>
        /// A menu item read from xml. ParentId is null for top-level items.
        /// </summary>
        int Id { get; set; }
        
        string Name { get; set; }
        
        int Index { get; set; }
        
        bool IsParameter { get; set; }
        
        /// <summary>
        /// The validity id of the item.
        /// </summary>
        int ValidityId { get; set; }

        int? ParentId { get; set;}
        
        int ParameterTag { get; set; }

        /// <summary>
        /// The entry point for the soft menu.
        /// </summary>
        string SoftMenuEntryPoint { get; set; }
        
        IDataElementNode DataElementNode { get; set; }
        
        /// <summary>
        /// Children holds all child items. MenuChildren and ParameterChildren are observable
        /// subsets for binding.
        /// </summary>
        List<IMenuItem> Children { get; }
        ObservableCollection<IMenuItem> MenuChildren { get; }
        ObservableCollection<IMenuItem> ParameterChildren { get; }

    }
}
