using EvreZo.Common.SoftParameters;
using Seldelio.Common.Command;
using System.Collections.Generic;
using System.Windows.Input;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Linq;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using EvreZo.Common.PouTreeBrowser;
namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class ProjectVariableBrowserVM : ViewModelBase
    {
        private RelayCommand setVarGlobalDefaultCommand;
        private ElreviaVariableAndFunctionSearch vsh;
        private VariableWrapper selectedVariable;

        private string initialValue;

        /// <summary>
        /// Whether or not this form is being displayed in the context of cfc connection or to modify the bound variable of a soft parameter, 
        /// this is only set when opened from a soft parameter to provide the ability to apply the selected variable 
        /// </summary>
        public bool IsBoundToSoftParameter => SoftParameter != null;
        public string InitialValue
        {
            get
            {
                return initialValue;
            }
            set
            {
                initialValue = value;
                OnPropertyChanged(nameof(InitialValue));
            }
        }

        public VariableWrapper SelectedVariable 
        {
            get 
            {
                return selectedVariable;
            }
            set
            {

                selectedVariable = value;    
                // Changing the selection replaces any edited InitialValue with the new variable's
                // initial value string, or with null when the selection is cleared.
                InitialValue = SelectedVariable?.InitialValueString;
                OnPropertyChanged(nameof(SelectedVariable));
            }
        }

        public ISoftParameter3 SoftParameter { get; set; }

        
        /// <summary>
        /// List of VariableCollections this is the driving data for whats shown in data grid.
        /// e.g [globallvariables collection1], [localvariables collection1]
        /// whenever the a change is made (filter or refresh) this collection will be nullified AND repopulated. This is why the selected item is being held.
        /// </summary>
        public List<IPouTreeItem> VariableCollections => vsh.VariableCollections;

        /// <summary>
        /// Turns the filter results on/off. The filter criteria is browser dependant in each tree items IsFiltered property. FilterResult updates UX 
        /// </summary>
        public bool FilterResults 
        { 
            get
            {
                return vsh.FilterResults;
            }
            set
            {
                vsh.FilterResults = value;
                FilterCollection();
                OnPropertyChanged(nameof(FilterResults));
            }
        }

        /// <summary>
        /// Constructor class, allows for various ui functions, filtering, whats selected, control over the variable view
        /// </summary>
        /// <param name="vsh"></param> The class that holds all the logic for searching the elrevia object. All logic things like how many rows per item, hierarchy and generation of variable collections are all here
        /// <param name="softParameter"></param> Optional, the soft parameter whose bound variable is being modified
        public ProjectVariableBrowserVM( ElreviaVariableAndFunctionSearch vsh, ISoftParameter3 softParameter = null)
        {
            // Every member dereferences vsh without a null check, so it is required.
            this.vsh = vsh;
            this.SoftParameter = softParameter;
        }


        public ICommand SetVarGlobalDefaultCommand 
        { 
            get
            {
                if (setVarGlobalDefaultCommand == null)
                {
                    setVarGlobalDefaultCommand = new RelayCommand(() => SetVarGlobalDefault(), () => CanSetVarGlobalDefaultCommand);
                }
                
                return setVarGlobalDefaultCommand;

            }
        }

        /// <summary>
        /// The command is always enabled. SetVarGlobalDefault itself does nothing when no variable
        /// is selected.
        /// </summary>
        private bool CanSetVarGlobalDefaultCommand => true;

        public void SetVarGlobalDefault() 
        {
            try
            {
                if (SelectedVariable != null)
                {
                    ElreviaObjectHelper.SetDefaultValue(SelectedVariable.Variable, SelectedVariable.GvlObjectGuid, InitialValue);

                    // After the write, the variable is looked up again by its namespaced instance
                    // name and the wrapper is re-initialised. Initialize must come after that
                    // reassignment so it reads the re-fetched variable.
                    SelectedVariable.Variable = vsh.GetVariable(SelectedVariable.InstanceNameWithNameSpace) as IVariable3;

                    SelectedVariable.Initialize();

                    // This is raised directly rather than through the setter, so the InitialValue
                    // just written is kept and not reset.
                    OnPropertyChanged(nameof(SelectedVariable));
                }
            }
            catch
            {
            }
        }

        public void FilterCollection(List<TypeClass> filterTypes = null)
        {
            // Explicit filter types take precedence over the soft parameter's type. With neither,
            // no filter call is made, so toggling FilterResults only re-filters when bound to a
            // soft parameter.
            if (filterTypes != null)
            {
                vsh.FilterVariableCollection(filterTypes);
            }
          
            // If the macro is associated to a soft parameter, the parameter type will be used for filtering
            else if (SoftParameter != null)
            {
                vsh.FilterVariableCollection(SoftParameter.ParameterType);
            }
        }

        internal void Refresh()
        {
            // VariableCollections reads straight from vsh, so this notification makes the grid
            // pick up the rebuilt lists.
            vsh.GetPouVariableHierarchy();

            OnPropertyChanged(nameof(VariableCollections));
        }

        /// <summary>
        /// Select the tree node by instance name using the search method. The search methd will generate the model if a match exists or return null if not found
        /// </summary>
        /// <param name="instanceName"></param>
        internal void SelectByInstanceName(string instanceName)
        {
#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
            // The cast yields null when no match is found or the result is not a VariableWrapper.
            // ExpandSelectedVariable tolerates a null selection.
            SelectedVariable = vsh.GetVariableWrapper(instanceName) as VariableWrapper;
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast

            ExpandSelectedVariable();
            // the tree item needs to be expanded so that it can get focus and get selected
        }

        private void ExpandSelectedVariable()
        {
            if (SelectedVariable != null)
            {
                SelectedVariable.IsExpanded = true;
                IPouTreeItem parent = SelectedVariable.TreeParentItem;
                // Every ancestor up to the root, whose parent is null, is expanded so the selected
                // node can be reached in the tree.
                while (parent != null)
                {
                    parent.IsExpanded = true;
                    parent = parent.TreeParentItem;
                }
            }
        }

        public override void Dispose()
        {

        }
    }
}
