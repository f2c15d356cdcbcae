/*
 * Exposes the editable state of a drive customization: soft parameters, enums, the linked soft
 * menu tree, diagram items, application macros, languages and unit selectors, each as an
 * ObservableCollection that bound views can follow. DiagramItemsCVS and ApplicationMenuCVS are
 * CollectionViewSource views for WPF binding. SelectedMacro and SelectedMacroParameter hold the
 * current selection, and the remaining bools hold editor switches such as grid, snapping, pan mode
 * and the custom top menu.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using System.Collections.ObjectModel;
using System.Windows.Data;

namespace EvreZo.Common.SoftParameters
{
    [ReleasedInterface]
    public interface IDriveCustomization : IObject
    {
        IParameterSetProvider ParameterSetProvider { get; set; }

        /// <summary>
        /// These collections have no setter, so callers change their contents in place and never
        /// replace the collection object.
        /// </summary>
        ObservableCollection<ISoftParameter> SoftParameters { get; }

        ObservableCollection<ISoftParameterEnum> SoftParameterEnums { get; }

        ObservableCollection<ISoftMenuNew> SoftMenusLinkedList { get; }

        bool ApplyApplicationRuleValidity { get; set; }

        ObservableCollection<IDiagramItem> DiagramItems { get; }

        CollectionViewSource DiagramItemsCVS { get; }

        CollectionViewSource ApplicationMenuCVS { get; }

        ObservableCollection<IMacro> ApplicationMacros { get; }

        /// <summary>
        /// Call this after swapping two applications in a group in the editor to make sure the indexes are all up to date
        /// </summary>
        void ReIndexMacros();

        IMacro SelectedMacro { get; set; }

        IDataElementNode SelectedMacroParameter { get; set; }

        ObservableCollection<ILanguage> Languages { get; }

        bool EnableMultiLanguages { get; set; }

        ObservableCollection<ISoftParameterUnitSelector> SoftParameterUnitSelectors { get; }

        bool IsGridVisible { get; set; }

        bool IsSnapToGrid { get; set; }

        bool IsCustomTopMenu { get; set; }

        bool IsCustomGkpWizard { get; set; }

        bool IsPanMode { get; set; }
    }
}
