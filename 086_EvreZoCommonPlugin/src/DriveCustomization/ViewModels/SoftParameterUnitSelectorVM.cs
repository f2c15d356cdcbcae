/*
 * View model for editing a drive customization's unit selectors and the unit functions inside the
 * selected one. Setting SelectedSoftParameterUnitSelector drives most of the work. It ends the
 * edit on the previous selector and begins one on the new selector. It then rebuilds a variable
 * browser filtered to FB_STRUCT, selects the selector's UnitsSelect variable in it and asks
 * DriveCustomizationEditor to check the selector. Setting SelectedSoftParameterUnitFunction
 * replaces the owned SoftParameterUnitVM. Commands are built lazily and route to
 * DriveCustomizationEditor. Save and Cancel act only while IsEditing is true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using EvreZo.Common.Plugin.DriveCustomization.Common;
using Seldelio.Common.Command;
using System.Windows.Input;
using PELTELOR.ElreVia.Core.LanguageModel;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
	public class SoftParameterUnitSelectorVM : ViewModelBase
	{
		/// <summary>
		/// Each command is created on first read of its property and then reused, so every binding
		/// gets the same instance.
		/// </summary>
		private RelayCommand createExampleTemperatureSelectorCommand;
		private RelayCommand newSoftParameterUnitSelectorCommand;
		private RelayCommand deleteSoftParameterUnitSelectorCommand;
		private RelayCommand newSoftParameterUnitFunctionCommand;
		private RelayCommand deleteSoftParameterUnitFunctionCommand;
		private RelayCommand browseToGVCommand;
		private RelayCommand createGVCommand;

		private CollectionViewSource softParameterUnitSelectors;

		private ISoftParameterUnitSelector selectedSoftParameterUnitSelector;
		private ISoftParameterUnit selectedSoftParameterUnitFunction;

		/// <summary>
		/// Owned editor view model for the selected unit. It is disposed before each replacement
		/// and again in Dispose.
		/// </summary>
		private SoftParameterUnitVM selectedSoftParameterUnitVM;
		/// <summary>
		/// Replaced by CreateNewVariableBrowser, which disposes the previous instance first.
		/// </summary>
		private ProjectVariableBrowserVM variableBrowser;
        /// <summary>
        /// True from BeginEdit on a newly selected selector until Save, Cancel or the next
        /// selection ends that edit.
        /// </summary>
        private bool isEditing = false;

		public bool ShowSoftUnitEditor
		{
			get
			{
				return SelectedSoftParameterUnitFunction != null;
			}
		}

		public bool ShowStartupButton
		{
			get
			{
                // True only when the list exists and is empty. A count of 0 shows the startup
                // button, a count of 1 hides it, and a null list hides it.
                return DriveCustomizationEditor.SoftParameterUnitSelectors != null && DriveCustomizationEditor.SoftParameterUnitSelectors.Count == 0;
			}
		}

        public bool IsEditing
        {
            get
            {
                return isEditing;
            }
            set
            {
                isEditing = value;
                OnPropertyChanged("IsEditing");
            }
        }

		public CollectionViewSource SoftParameterUnitSelectors
		{
			get
			{
				// Every read builds a new CollectionViewSource over the editor's list sorted by Id
				// ascending, so each binding gets its own view.
				softParameterUnitSelectors = new CollectionViewSource();
                softParameterUnitSelectors.Source = DriveCustomizationEditor.SoftParameterUnitSelectors;
                softParameterUnitSelectors.SortDescriptions.Add(new System.ComponentModel.SortDescription("Id", System.ComponentModel.ListSortDirection.Ascending));
				return softParameterUnitSelectors;
			}
		}

		public ISoftParameterUnit SelectedSoftParameterUnitFunction
		{
			get
			{
				return selectedSoftParameterUnitFunction;
			}
			set
			{
				// The old unit view model is disposed before the field changes, whatever the new
				// value is.
				if (selectedSoftParameterUnitVM != null)
				{
					selectedSoftParameterUnitVM.Dispose();
				}

				selectedSoftParameterUnitFunction = value;
				
				// A new view model is built only when both a unit and a selector are set.
				// Otherwise none is created.
				if ((selectedSoftParameterUnitFunction != null) && (SelectedSoftParameterUnitSelector != null))
				{
					selectedSoftParameterUnitVM = new SoftParameterUnitVM(SelectedSoftParameterUnitSelector, selectedSoftParameterUnitFunction);
				}

				OnPropertyChanged("SelectedSoftParameterUnitFunction");
				OnPropertyChanged("SelectedSoftParameterUnitVM");
				OnPropertyChanged("ShowSoftUnitEditor");
			}
		}

		public ISoftParameterUnitSelector SelectedSoftParameterUnitSelector
		{
			get
			{
				return selectedSoftParameterUnitSelector;
			}
			set
			{
				// Leaving a selector clears the unit first, which disposes its view model. EndEdit
				// then commits the selector's pending changes and edit mode ends.
				if (selectedSoftParameterUnitSelector != null)
				{
                    SelectedSoftParameterUnitFunction = null;
                    (selectedSoftParameterUnitSelector as IEditableObjectCustom).EndEdit();
                    IsEditing = false;
				}

				selectedSoftParameterUnitSelector = value;
				
				// Entering a selector starts an edit session that Cancel can roll back. A fresh
				// browser is built before SetUnitSelectorVariable, which does nothing without a
				// browser.
				if (selectedSoftParameterUnitSelector != null)
				{
                    (selectedSoftParameterUnitSelector as IEditableObjectCustom).BeginEdit();
                    CreateNewVariableBrowser();
                    SetUnitSelectorVariable(selectedSoftParameterUnitSelector.UnitsSelect);
                    IsEditing = true;
				}
				// Runs even when the new value is null, passing null to the editor's check.
				CheckUnitSelector();
				OnPropertyChanged("SelectedSoftParameterUnitSelector");
				OnPropertyChanged("ShowSoftUnitEditor");
				OnPropertyChanged("ShowStartupButton");
			}
		}

		public SoftParameterUnitVM SelectedSoftParameterUnitVM
		{
			get
			{
				return selectedSoftParameterUnitVM;
			}
		}

		public ProjectVariableBrowserVM VariableBrowser
		{
			get 
			{
				// The browser is created lazily on first read if no selection has built one yet.
				if (variableBrowser == null)
				{
					CreateNewVariableBrowser();
				}
				return variableBrowser;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
        public SoftParameterUnitSelectorVM(DriveCustomizationEditor driveCustomizationEditor, int? initialSelectedUnitSelector)
		{
			this.DriveCustomizationEditor = driveCustomizationEditor;
			SetInitialSelection(initialSelectedUnitSelector);
		}

		/// <summary>
		/// Chooses the selector whose Id equals the given id. If none matches, it falls back to the
		/// first in list order. With ids [3, 5] and 7 requested, 3 is chosen. An empty list leaves
		/// nothing selected.
		/// </summary>
		private void SetInitialSelection(int? initialSelectedUnitSelector)
		{
			if (this.DriveCustomizationEditor.SoftParameterUnitSelectors.Count > 0)
			{
				var selectedOption = DriveCustomizationEditor.SoftParameterUnitSelectors.Where(s => s.Id == initialSelectedUnitSelector).FirstOrDefault();

                if (selectedOption == null)
                {
                    SelectedSoftParameterUnitSelector = this.DriveCustomizationEditor.SoftParameterUnitSelectors[0];
                }
                else
                {
                    SelectedSoftParameterUnitSelector = selectedOption;
                }
			}
		}

		public ICommand CreateExampleTemperatureSelectorCommand
		{
			get
			{
				if (createExampleTemperatureSelectorCommand == null)
				{
					createExampleTemperatureSelectorCommand = new RelayCommand(() => CreateExampleTemperatureSelector(), () => CanCreateExampleTemperatureSelector);
				}
				return createExampleTemperatureSelectorCommand;
			}
		}

		private bool CanCreateExampleTemperatureSelector
		{
			get
			{
				return true;
			}
		}

		public void CreateExampleTemperatureSelector()
		{
			// Assigning through the property runs the full selection path, so the new selector
			// starts in edit mode with its browser ready.
			SelectedSoftParameterUnitSelector = DriveCustomizationEditor.CreateExampleTemperatureSelector();
		}

		public ICommand DeleteSoftParameterUnitSelectorCommand
		{
			get
			{
				if (deleteSoftParameterUnitSelectorCommand == null)
				{
					deleteSoftParameterUnitSelectorCommand = new RelayCommand(() => RemoveSoftParameterUnitSelector(), () => CanRemoveSoftParameterUnitSelector);
				}
				return deleteSoftParameterUnitSelectorCommand;
			}
		}

		private bool CanRemoveSoftParameterUnitSelector
		{
			get
			{
				return SelectedSoftParameterUnitSelector != null;
			}
		}

		/// <summary>
		/// Only asks the editor to remove the selector; the current selection is not changed here.
		/// </summary>
		public void RemoveSoftParameterUnitSelector()
		{
            DriveCustomizationEditor.RemoveSoftParameterUnitSelector(SelectedSoftParameterUnitSelector);
		}

		public ICommand NewSoftParameterUnitSelectorCommand
		{
			get
			{
				if (newSoftParameterUnitSelectorCommand == null)
				{
					newSoftParameterUnitSelectorCommand = new RelayCommand(() => NewSoftParameterUnitSelector(), () => CanNewSoftParameterUnitSelector);
				}
				return newSoftParameterUnitSelectorCommand;
			}
		}

		private bool CanNewSoftParameterUnitSelector
		{
			get
			{
				return true;
			}
		}

		public void NewSoftParameterUnitSelector()
		{
			SelectedSoftParameterUnitSelector = DriveCustomizationEditor.NewSoftParameterUnitSelector(null);
		}

		public ICommand DeleteSoftParameterUnitFunctionCommand
		{
			get
			{
				if (deleteSoftParameterUnitFunctionCommand == null)
				{
					deleteSoftParameterUnitFunctionCommand = new RelayCommand(() => RemoveSoftParameterUnitFunction(), () => CanRemoveSoftParameterUnitFunction);
				}
				return deleteSoftParameterUnitFunctionCommand;
			}
		}

		private bool CanRemoveSoftParameterUnitFunction
		{
			get
			{
				return SelectedSoftParameterUnitFunction != null;
			}
		}

		public void RemoveSoftParameterUnitFunction()
		{
			try
			{
				// Any exception from RemoveUnit is caught and ignored, so a failed removal leaves
				// the view as it was.
				if (SelectedSoftParameterUnitFunction != null)
				{
					SelectedSoftParameterUnitSelector.RemoveUnit(SelectedSoftParameterUnitFunction);
				}
			}
			catch { }
		}

		public ICommand NewSoftParameterUnitFunctionCommand
		{
			get
			{
				if (newSoftParameterUnitFunctionCommand == null)
				{
					newSoftParameterUnitFunctionCommand = new RelayCommand(() => NewSoftParameterUnitFunction(), () => CanNewSoftParameterUnitFunction);
				}
				return newSoftParameterUnitFunctionCommand;
			}
		}

		private bool CanNewSoftParameterUnitFunction
		{
			get
			{
				return true;
			}
		}

		public void NewSoftParameterUnitFunction()
		{
			try
			{
				// With no selector selected the call throws and the catch leaves the selection
				// unchanged. Otherwise the new unit becomes selected and gets its own view model.
				SelectedSoftParameterUnitFunction = SelectedSoftParameterUnitSelector.NewUnit();
			}
			catch { }
		}

		public ICommand BrowseToGVLCommand
		{
			get
			{
				if (browseToGVCommand == null)
				{
					browseToGVCommand = new RelayCommand(() => BrowseToGV(), () => CanBrowseToGV);
				}
				return browseToGVCommand;
			}
		}

		private bool CanBrowseToGV
		{
			get
			{
				return true;
			}
		}

		public void BrowseToGV()
		{
			try
			{
				if (SelectedSoftParameterUnitSelector != null)
				{
                    // Only FB_STRUCT variables are offered. A null or empty result keeps the
                    // current UnitsSelect, but the check still runs.
                    string result = DriveCustomizationEditor.BrowseToGV(new List<TypeClass> { TypeClass.FB_STRUCT });
					if (!string.IsNullOrEmpty(result))
					{
						SelectedSoftParameterUnitSelector.UnitsSelect = result;
					}
					CheckUnitSelector();

				}
			}
			catch { }
		}

		public ICommand CreateGVCommand
		{
			get
			{
				if (createGVCommand == null)
				{
					createGVCommand = new RelayCommand(() => CreateGV(), () => CanCreateGV);
				}
				return createGVCommand;
			}
		}

		private bool CanCreateGV
		{
			get
			{
				return true;
			}
		}

		public void CreateGV()
		{
			try
			{
                // Default name passed by ref, so EditGVL can hand back a different name, which is
                // the one used below.
                string unitSelectorVar = "UnitSelectorVar";
                if (DriveCustomizationEditor.EditGVL(TypeClass.FB_STRUCT, ref unitSelectorVar))
				{
                    if(!string.IsNullOrEmpty(unitSelectorVar))
                    {
                        // Rebuilding the browser first gives SetUnitSelectorVariable a hierarchy
                        // loaded after the variable was created.
                        CreateNewVariableBrowser();
                        SelectedSoftParameterUnitSelector.UnitsSelect = unitSelectorVar;
                        SetUnitSelectorVariable(unitSelectorVar);
                    }
				}
			}
			catch { }
		}

		private void CheckUnitSelector()
		{
            DriveCustomizationEditor.CheckUnitSelector(SelectedSoftParameterUnitSelector);
		}

		public void SaveUnitSelector()
		{
			try
			{
                // Outside edit mode both Save and Cancel do nothing. The order matters: EndEdit
                // commits the selector before the editor is told to update it.
                if (IsEditing)
                {
                    (SelectedSoftParameterUnitSelector as IEditableObjectCustom).EndEdit();
                    DriveCustomizationEditor.UpdateSoftParameterUnitSelector(SelectedSoftParameterUnitSelector);
                    // Clearing the unit disposes its view model.
                    SelectedSoftParameterUnitFunction = null;
                    IsEditing = false;
                }
			}
			catch { }
		}

		public void CancelUnitSelector()
		{
			try
			{
                if (IsEditing)
                {
                    (SelectedSoftParameterUnitSelector as IEditableObjectCustom).CancelEdit();
                    SelectedSoftParameterUnitFunction = null;
                    IsEditing = false;
                }
			}
			catch { }
		}

		/// <summary>
		/// Loads the POU variable hierarchy for the project and host device and filters it to
		/// FB_STRUCT entries. It then raises VariableBrowser so bindings switch to the new
		/// instance.
		/// </summary>
		private void CreateNewVariableBrowser()
		{
			if (variableBrowser != null)
			{
				variableBrowser.Dispose();
				variableBrowser = null;
			}

            ElreviaVariableAndFunctionSearch searchInstance = new ElreviaVariableAndFunctionSearch(DriveCustomizationEditor.MetaObject.ProjectHandle, DriveCustomizationEditor.HostDevice);

            searchInstance.GetPouVariableHierarchy();

			variableBrowser = new ProjectVariableBrowserVM(searchInstance, null);
			variableBrowser.FilterCollection(new List<TypeClass> { TypeClass.FB_STRUCT });
			OnPropertyChanged("VariableBrowser");
		}

		private void SetUnitSelectorVariable(string fullName)
		{
			// With no browser nothing is selected and no check runs.
			if(variableBrowser != null)
			{
				variableBrowser.SelectByInstanceName(fullName);
				CheckUnitSelector();

			}
		}

		public override void Dispose()
		{
            // Clears the editor reference and disposes the unit view model if one exists.
            DriveCustomizationEditor = null;
			if (selectedSoftParameterUnitVM != null)
			{
				selectedSoftParameterUnitVM.Dispose();
			}
		}
	}
}
