using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace EvreZo.Common.SoftParameters
{
    /// <summary>
    /// Editing store for the customization database; changes are made to local copies and sent to
    /// the drive through RegenerateParameters.
    /// </summary>
    [ReleasedInterface]
    public interface ISoftParameterRepository : IObject, ILanguageModelProvider2
    {
        // Parameter Set Provider
        IParameterSetProvider ParameterSetProvider { get; set; }
        /// <summary>
        /// Removes the whole repository, not a single item.
        /// </summary>
        void RemoveRepository();

        // SoftParameter Object Management
        ISoftParameter NewSoftParameter();
        /// <summary>
        /// Returns the stored instance, which may differ from the one passed in.
        /// </summary>
        ISoftParameter AddSoftParameter(ISoftParameter SoftParameterToCreate);
        void UpdateSoftParameter(ISoftParameter SoftParameterToUpdate);
        // Ensures that references to SoftMenus to this soft parameter get updated to the replacement element
        void DeleteSoftParameter(ISoftParameter SoftParameterToDelete);
        /// <summary>
        /// A null id is allowed by the signature.
        /// </summary>
        ISoftParameter GetSoftParameter(int? id);
        //Implicit enumeration of ? Objects is not supported when using NTlm. Thus a localized copy of objects is maintained and reflected back to the drive 
        //via the RegenerateParameters method. 
        ObservableCollection<ISoftParameter> SoftParameters { get; }

        //SoftParameterEnum Object Management
        ISoftParameterEnum NewEnum();
        /// <summary>
        /// Returns the stored instance, which may differ from the one passed in.
        /// </summary>
        ISoftParameterEnum AddEnum(ISoftParameterEnum EnumToCreate);
        void UpdateEnum(ISoftParameterEnum EnumToUpdate);
        // Ensures that references to SoftParameters with the same EnumGuid for which a new replacement ENUM is defined remain referenced to the outdated EnumGuid until
        // re-assigned to a new Enumeration
        void DeleteEnum(ISoftParameterEnum EnumToDelete);
        ISoftParameterEnum GetEnum(int? id);

        //Implicit enumeration of ? Objects is not supported when using NTlm. Thus a localized copy of objects is maintained and reflected back to the drive 
        //via the RegenerateParameters method. 
        ObservableCollection<ISoftParameterEnum> SoftParameterEnums { get; }

        // SoftMenu Object Management
        ISoftMenu NewSoftMenu(int? parentId);
        /// <summary>
        /// The parent menu is given here rather than read from the new menu.
        /// </summary>
        ISoftMenu AddSoftMenu(ISoftMenu parentMenu, ISoftMenu softMenuToAdd);
        void DeleteSoftMenu(ISoftMenu softMenuToDelete);
        ISoftMenu GetSoftMenu(int? id);

        // Implicit enumeration of ? Objects is not supported when using NTlm.
        ObservableCollection<ISoftMenu> SoftMenus { get; }

        // IDiagramItem Element Management
        ObservableCollection<IDiagramItem> DiagramItems { get; }
        /// <summary>
        /// Diagram items that stand for terminals, kept apart from DiagramItems.
        /// </summary>
        ObservableCollection<IDiagramItem> TerminalDiagrams { get; }

        // Combined Diagram Item View Management
        CollectionViewSource DiagramItemsCVS { get; }
        /// <summary>
        /// View over the menus per application.
        /// </summary>
        CollectionViewSource ApplicationMenuCVS { get; }
        CollectionViewSource TerminalDiagramCVS { get; }

        // Toolbox Element Management
        ObservableCollection<IDiagramItem> DiagramToolBoxItems { get; }

        //Macro Management
        IMacro NewMacro();
        /// <summary>
        /// New macros need an Index and Name that are unique as a pair; Id is no longer unique.
        /// </summary>
        IMacro AddMacro(IMacro MacroToCreate);
        void DeleteMacro(IMacro MacroToDelete);
        IMacro GetMacro(int? id);

        // Implicit enumeration of ? Objects is not supported when using NTlm.
        ObservableCollection<IMacro> ApplicationMacros { get; }
        IMacro SelectedMacro { get; set; }
        IDataElementNode SelectedMacroParameter { get; set; }

        /// <summary>
        /// Kept for older callers; use UpdateApplicationMacro on ISoftParameterRepository3 instead.
        /// </summary>
        [System.Obsolete("This Method is obsolete. Use UpdateApplicationMacro(IMacro macro) instead.", false)]
        void UpdateApplicationMacroEnum();

        /// <summary>
        /// Writes the local collections back to the drive.
        /// </summary>
        void RegenerateParameters();

        void ExportRepository();
        void ImportRepository();

    }
}
