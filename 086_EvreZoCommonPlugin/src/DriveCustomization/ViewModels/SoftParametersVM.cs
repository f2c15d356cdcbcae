/*
 * Backs the soft parameters page. The parameter, enum and unit selector collections are read
 * through from the DriveCustomizationEditor; this class keeps the selected parameter and enum and
 * exposes commands that forward to the editor or open child windows. Two mechanisms keep the view
 * current: the editor's OnGetObjectToModify event re-announces Parameters and SoftParameterEnums,
 * and a DispatcherTimer re-announces IsDirty and ModifyState every half second because those
 * values are only polled. The unit selector window path also copies base format and units from the
 * chosen selector into the selected parameter. Dispose stops the timer and detaches the editor
 * handler, so neither calls back into this page afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using Seldelio.Common;
using Seldelio.Common.Localisation;
using Seldelio.Common.Command;

using EvreZo.Common.Plugin.DriveCustomization.ChildWindows;
using EvreZo.Common.SoftParameters;

namespace EvreZo.Common.Plugin.DriveCustomization.ViewModels
{
    public class SoftParametersVM : ViewModelBase
    {

        public List<long> AvailableTags
        {
            get;
            set;
        }

        /// <summary>
        /// Read through from the editor on each access; no change notification is raised for it
        /// here.
        /// </summary>
        public bool FW1V9FeatureSupport
        {
            get
            {
                return this.DriveCustomizationEditor.FW1V9FeatureSupport;
            }
        }


        public bool IsDirty
        {
            get
            {
                return this.DriveCustomizationEditor.IsDirty;
            }
        }

        /// <summary>
        /// Returns the editor's MetaObject.IsToModify converted with ToString. If reading it
        /// throws, the text "Unknown" is shown instead, and the timer re-reads it every tick.
        /// </summary>
        public string ModifyState
        {
            get
            {

                try
                {
                    return this.DriveCustomizationEditor.MetaObject.IsToModify.ToString();
                }
                catch
                {
                    return "Unknown";
                }
            }
        }

        /// <summary>
        /// Collection of soft parameters.
        /// </summary>
        public ObservableCollection<ISoftParameter> Parameters
        {
            get
            {
                return this.DriveCustomizationEditor.SoftParameters;
            }
        }

        /// <summary>
        /// Collection of soft parameter enums.
        /// </summary>
        public ObservableCollection<ISoftParameterEnum> SoftParameterEnums
        {
            get
            {
                return this.DriveCustomizationEditor.SoftParameterEnums;
            }
        }

        /// <summary>
        /// Collection of soft parameter unit selectors.
        /// </summary>
        public ObservableCollection<ISoftParameterUnitSelector> SoftParameterUnitSelectors
        {
            get
            {
                return this.DriveCustomizationEditor.SoftParameterUnitSelectors;
            }
        }

        /// <summary>
        /// Currently selected soft parameter.
        /// </summary>
        private ISoftParameter6 selectedParameter = null;
        /// <summary>
        /// The setter only stores and announces the selection; units are synced separately by
        /// SetUnitsFromUnitSelector.
        /// </summary>
        public ISoftParameter6 SelectedParameter
        {
            get
            {
                return selectedParameter;
            }
            set
            {
                selectedParameter = value;

                this.OnPropertyChanged("SelectedParameter");
            }
        }

        /// <summary>
        /// Copies base format and units from the unit selector whose Id equals the parameter's
        /// SoftParameterUnitSelectorId. This happens only for a parameter with IsVariableUnits set
        /// and an id present. Example: a variable-units parameter that points at selector 3 takes
        /// selector 3's BaseFormat and BaseUnits. If no selector has Id 3, FirstOrDefault yields
        /// null and the parameter is left unchanged.
        /// </summary>
        private void SetUnitsFromUnitSelector()
        {
            if (selectedParameter != null)
            {
                if (selectedParameter.IsVariableUnits && selectedParameter.SoftParameterUnitSelectorId.HasValue)
                {
                    ISoftParameterUnitSelector unitSelector = SoftParameterUnitSelectors.Where(s => s.Id == selectedParameter.SoftParameterUnitSelectorId).FirstOrDefault();

                    if (unitSelector != null)
                    {
                        SelectedParameter.Format = unitSelector.BaseFormat;
                        SelectedParameter.Units = unitSelector.BaseUnits;
                    }
                }
            }
        }

        /// <summary>
        /// Currently selected parameter enum.
        /// </summary>
        private ISoftParameterEnum selectedParameterEnum = null;
        public ISoftParameterEnum SelectedParameterEnum
        {
            get
            {
                return selectedParameterEnum;
            }
            set
            {
                selectedParameterEnum = value;
                this.OnPropertyChanged("SelectedParameterEnum");
            }
        }

        /// <summary>
        /// Half-second poll timer created in the constructor; Dispose stops it and sets it to null.
        /// </summary>
        DispatcherTimer t = null;

        /// <summary>
        /// Subscribes to the editor and starts the timer immediately, so the editor must not be
        /// null and Dispose is needed to stop both.
        /// </summary>
        public SoftParametersVM(DriveCustomizationEditor driveCustomizationEditor)
        {
            this.DriveCustomizationEditor = driveCustomizationEditor;
            this.DriveCustomizationEditor.OnGetObjectToModify += new EventHandler(DriveCustomizationEditor_OnGetObjectToModify);

            t = new DispatcherTimer();
            t.Interval = new TimeSpan(0, 0, 0, 0, 500);
            t.Tick += new EventHandler(t_Tick);
            t.Start();
        }

        /// <summary>
        /// Raised by the editor's OnGetObjectToModify event; it makes bindings re-read both
        /// collection properties from the editor.
        /// </summary>
        void DriveCustomizationEditor_OnGetObjectToModify(object sender, EventArgs e)
        {
            this.OnPropertyChanged("SoftParameterEnums");
            this.OnPropertyChanged("Parameters");
        }

        /// <summary>
        /// Runs on the dispatcher every 500 ms. It compares nothing; it makes bindings re-read both
        /// properties on every tick.
        /// </summary>
        void t_Tick(object sender, EventArgs e)
        {
            this.OnPropertyChanged("IsDirty");
            this.OnPropertyChanged("ModifyState");
        }

        #region Commands

        #region New Parameter Command

        /// <summary>
        /// New command used to create a new soft parameter.
        /// </summary>
        RelayCommand newSoftParameterCommand = null;
        /// <summary>
        /// Created on first read and cached, as for every command in this class, so bindings always
        /// share one RelayCommand instance.
        /// </summary>
        public ICommand NewSoftParameterCommand
        {
            get
            {
                if (newSoftParameterCommand == null)
                {
                    newSoftParameterCommand = new RelayCommand(() => this.NewSoftParameter(), () => this.CanNewSoftParameter);
                }
                return newSoftParameterCommand;

            }
        }

        bool CanNewSoftParameter
        {
            get
            {
                return true;
            }
        }


        public void NewSoftParameter()
        {
            // The editor creates the parameter, and the result becomes the selection.
            SelectedParameter = DriveCustomizationEditor.NewSoftParameter();
        }

        #endregion

        #region Edit Parameter Command

        /// <summary>
        /// Edit command used to edit the current soft parameter.
        /// </summary>
        RelayCommand editSoftParameterCommand = null;
        public ICommand EditSoftParameterCommand
        {
            get
            {
                if (editSoftParameterCommand == null)
                {
                    editSoftParameterCommand = new RelayCommand(() => this.EditSoftParameter(), () => this.CanEditSoftParameter);
                }
                return editSoftParameterCommand;

            }
        }

        /// <summary>
        /// Editing needs a selected parameter whose CanUserDelete flag is set, the same rule that
        /// deletion uses.
        /// </summary>
        bool CanEditSoftParameter
        {
            get
            {
                if (SelectedParameter != null)
                {
                    return SelectedParameter.CanUserDelete;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Hands the selected parameter to the editor, which does the editing itself.
        /// </summary>
        public void EditSoftParameter()
        {
            DriveCustomizationEditor.EditSoftParameter(SelectedParameter);
        }

        #endregion

        #region Delete Parameter Command

        /// <summary>
        /// Delete command used to delete the current soft parameter.
        /// </summary>
        RelayCommand deleteSoftParameterCommand = null;
        public ICommand DeleteSoftParameterCommand
        {
            get
            {
                if (deleteSoftParameterCommand == null)
                {
                    deleteSoftParameterCommand = new RelayCommand(() => this.DeleteSoftParameter(), () => this.CanDeleteSoftParameter);
                }
                return deleteSoftParameterCommand;

            }
        }

        bool CanDeleteSoftParameter
        {
            get
            {
                if (SelectedParameter != null)
                {
                    return SelectedParameter.CanUserDelete;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The null check repeats the CanDeleteSoftParameter guard for direct calls. Exceptions
        /// from the editor are swallowed.
        /// </summary>
        public void DeleteSoftParameter()
        {
            try
            {
                if (SelectedParameter != null)
                {
                    DriveCustomizationEditor.DeleteSoftParameter(SelectedParameter);
                }
            }
            catch
            {
                
            }
        }

        #endregion

        #region Goto Soft Parameter Enum Page Command

        /// <summary>
        /// Command used to go to the soft parameter enum page.
        /// </summary>
        RelayCommand softParameterEnumPageCommand = null;
        public ICommand SoftParameterEnumPageCommand
        {
            get
            {
                if (softParameterEnumPageCommand == null)
                {
                    softParameterEnumPageCommand = new RelayCommand(() => this.GotoSoftParameterEnumPage(), () => this.CanGotoSoftParameterEnumPage);
                }
                return softParameterEnumPageCommand;

            }
        }

        bool CanGotoSoftParameterEnumPage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Page navigation is left entirely to the editor.
        /// </summary>
        public void GotoSoftParameterEnumPage()
        {
            DriveCustomizationEditor.GotoSoftParameterEnumPage();
        }

        #endregion

        /// <summary>
        /// True if unit selector combo box should be shown.
        /// </summary>
        public bool ShowSoftParameterUnitSelectorComboBox
        {
            // Evaluated on each read. GotoSoftParameterUnitSelectorPage raises the change for it
            // after the window closes, because selectors may have been added there.
            get
            {
                return SoftParameterUnitSelectors.Count > 0;
            }
        }

        #region Goto Soft Parameter Unit Selector Page Command

        /// <summary>
        /// Command used to open the soft parameter unit selector window.
        /// </summary>
        RelayCommand softParameterUnitSelectorPageCommand = null;
        public ICommand SoftParameterUnitSelectorPageCommand
        {
            get
            {
                if (softParameterUnitSelectorPageCommand == null)
                {
                    softParameterUnitSelectorPageCommand = new RelayCommand(() => this.GotoSoftParameterUnitSelectorPage(), () => this.CanGotoSoftParameterUnitSelectorPage);
                }
                return softParameterUnitSelectorPageCommand;

            }
        }

        bool CanGotoSoftParameterUnitSelectorPage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Builds a selector view model preselected with the current parameter's selector id (null
        /// when no parameter is selected). When no selectors exist it seeds an example temperature
        /// selector, then shows the window modally. After the window closes, units are synced and
        /// the temporary view model is disposed. A parameter still without a selector id is then
        /// given the first selector's id and synced again. Exceptions are swallowed, but the combo
        /// box visibility change is raised in every case because it sits after the try.
        /// </summary>
        public void GotoSoftParameterUnitSelectorPage()
        {
            try
            {
                SoftParameterUnitSelectorsCW softParameterUnitSelectorsCW = new SoftParameterUnitSelectorsCW();

                int? selectedId = SelectedParameter == null ? null : SelectedParameter.SoftParameterUnitSelectorId;

                SoftParameterUnitSelectorVM softParameterUnitSelectorVM = new SoftParameterUnitSelectorVM(this.DriveCustomizationEditor, selectedId);

                if (SoftParameterUnitSelectors.Count == 0)
                {
                    softParameterUnitSelectorVM.CreateExampleTemperatureSelector();
                }

                softParameterUnitSelectorsCW.DataContext = softParameterUnitSelectorVM;
                softParameterUnitSelectorsCW.ShowDialog();

                SetUnitsFromUnitSelector();

                softParameterUnitSelectorVM.Dispose();

                if (SelectedParameter.SoftParameterUnitSelectorId == null && SoftParameterUnitSelectors.Count > 0)
                {
                    SelectedParameter.SoftParameterUnitSelectorId = SoftParameterUnitSelectors[0].Id;
                    SetUnitsFromUnitSelector();
                }
            }
            catch
            {
                
            }
            this.OnPropertyChanged("ShowSoftParameterUnitSelectorComboBox");
        }

        #endregion

        #region Regenerate Parameters Command

        /// <summary>
        /// Regenerate command used to regenerate the device soft parameters from the document ones.
        /// </summary>
        RelayCommand regenerateParametersCommand = null;
        public ICommand RegenerateParametersCommand
        {
            get
            {
                if (regenerateParametersCommand == null)
                {
                    regenerateParametersCommand = new RelayCommand(() => this.RegenerateParameters(), () => this.CanRegenerateParameters);
                }
                return regenerateParametersCommand;

            }
        }

        bool CanRegenerateParameters
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Asks the editor to rebuild the device soft parameters; any exception it throws is
        /// swallowed.
        /// </summary>
        public void RegenerateParameters()
        {
            try
            {
                DriveCustomizationEditor.RegenerateSoftParametersInDevice();
            }
            catch
            {
                
            }
        }

        #endregion

        RelayCommand createGVCommand = null;

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Stops the timer before removing the Tick handler. A new EventHandler over the same
        /// method removes the earlier subscription because delegates compare equal by target and
        /// method. The editor handler is detached the same way before the editor reference is
        /// dropped.
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Stop the timer
            t.Stop();
            t.Tick -= new EventHandler(t_Tick);
            t = null;

            if (this.DriveCustomizationEditor != null)
            {
                this.DriveCustomizationEditor.OnGetObjectToModify -= new EventHandler(DriveCustomizationEditor_OnGetObjectToModify);
                this.DriveCustomizationEditor = null;
            }
        }

        #endregion


    }
}
