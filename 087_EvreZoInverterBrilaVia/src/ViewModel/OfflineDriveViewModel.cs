/*
 * A wizard page for an offline drive. Entering the page marks it valid, creates an offline drive
 * and re-initialises parameter defaults when no drive is selected, then rebuilds StackParameters
 * from the power stack and drive name nodes. The power stack node is kept and subscribed to, and
 * LoadDefaultsCommand is enabled only while that node's value parses to a positive integer.
 * LeavingPage drops the subscription. OkToLeavePage keeps the user on the page if the default
 * project for the selected drive cannot be loaded, except when the selected task's Id is 5.
 */
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Interfaces;
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using EvreZo.Inverter.BrilaVia.ViewModel.Firmware;
using Seldelio.Common.Constants;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class OfflineDriveViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        #region Private Data

        private bool showTargetFirmwareComboBox;
        private RelayCommand loadDefaultsCommand;
        /// <summary>
        /// The power stack node captured in EnteringPage. It is null when the node is absent or the
        /// page has been left, and in either case CanLoadDefaults is false.
        /// </summary>
        private IDataElementNode stackSize = null;
        /// <summary>
        /// Created once in the constructor, so the same handler instance is used to subscribe in
        /// EnteringPage and to unsubscribe in LeavingPage.
        /// </summary>
        private PropertyChangedEventHandler stackChanged = null;
        private ObservableCollection<IDataElementNode> stackParameters = new ObservableCollection<IDataElementNode>();

        #endregion Private Data

        #region Public Properties

        /// <summary>
        /// The value is stored on the wizard manager rather than in this page, so any other user of
        /// the manager sees the same value.
        /// </summary>
        public string TargetDriveFW
        {
            get
            {
                return wizardManager.TargetDriveFW;
            }

            set
            {
                wizardManager.TargetDriveFW = value;
                OnPropertyChanged("TargetDriveFW");
            }
        }
        #endregion Public Properties

        public OfflineDriveViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
            this.stackChanged = new PropertyChangedEventHandler(parameter_PropertyChanged);
        }

        #region Commands

        /// <summary>
        /// The cast requires the manager's FirmwareVersionManager to implement
        /// IFirmwareVersionManager3; otherwise the getter throws InvalidCastException.
        /// </summary>
        public IEnumerable<string> FwVersions
        {
            get
            {
                return ((IFirmwareVersionManager3)wizardManager.FirmwareVersionManager).FwVersions;
            }
        }

        public bool ShowTargetFirmwareComboBox
        {
            get
            {
                return showTargetFirmwareComboBox;
            }
            set
            {
                showTargetFirmwareComboBox = value;
                OnPropertyChanged("ShowTargetFirmwareComboBox");
            }
        }

        public ObservableCollection<IDataElementNode> StackParameters
        {
            get
            {
                return stackParameters;
            }
        }

        private void parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Built once and cached. Its can-execute check re-reads CanLoadDefaults, so the command
        /// follows the current power stack value.
        /// </summary>
        public System.Windows.Input.ICommand LoadDefaultsCommand
        {
            get
            {
                if (loadDefaultsCommand == null)
                {
                    loadDefaultsCommand = new RelayCommand(() => LoadDefaults(), () => CanLoadDefaults);
                }
                return loadDefaultsCommand;
            }
        }

        /// <summary>
        /// Only marks the page valid. An exception is traced and not rethrown, so the command never
        /// fails toward the UI.
        /// </summary>
        public void LoadDefaults()
        {
            try
            {
                SetPageValidityState(true);
            }
            catch (System.Exception)
            {
                System.Diagnostics.Trace.TraceError("PDQ:LoadDefaults");
            }
        }

        /// <summary>
        /// The node's value is parsed through its string form: a value of "4" enables the command,
        /// while "0" or a missing node disables it.
        /// </summary>
        private bool CanLoadDefaults
        {
            get
            {
                if(stackSize != null && int.Parse(stackSize.Value.ToString()) > 0)
                { 
                return true;
                 }
                return false;
            }
        }


        #endregion Commands

        /// <summary>
        /// For task Id 5 no project is loaded and leaving is always allowed. Otherwise, a failed
        /// load shows the name returned through fullName and returns false, so the wizard stays on
        /// this page.
        /// </summary>
        public override bool OkToLeavePage()
        {
            String fullName = String.Empty;
            if(wizardManager.SelectedTask.Id != 5)
            {
                if (!wizardManager.LoadDefaultProjectForSelectedDrive(true, out fullName))                   
                {
                    System.Windows.MessageBox.Show("Cannot Load Project " + fullName);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unsubscribes before base handling and clears the node, so the command stays disabled
        /// until the page is entered again.
        /// </summary>
        public override void LeavingPage()
        {
            if(stackSize != null)
            {
                stackSize.PropertyChanged -= stackChanged;
                stackSize = null;
            }
            base.LeavingPage();
        }
        public override void EnteringPage()
        {
            SetPageValidityState(true);
            // Hidden for task Id 5, the same case in which OkToLeavePage skips loading a project.
            ShowTargetFirmwareComboBox = !(wizardManager.SelectedTask.Id == 5);
            // Create Drive
            if(wizardManager.SelectedDrive == null)
            {
                // Runs only when no drive is selected. The defaults manager is re-initialised and
                // then given whatever drive the creation call left selected, so this order must be
                // kept.
                wizardManager.CreateOfflineDrive();
                // Send through the defaults file for the selected drive
                wizardManager.ParameterDefaultsManager.ReInitialise();
                wizardManager.ParameterDefaultsManager.SetSelectedDrive(wizardManager.SelectedDrive);


            }

            wizardManager.ParameterChangeManager.InitialiseChangedParameters();
            // make a collection of parameters set as per the handle
            stackParameters.Clear();
            // The collection is cleared first, so re-entering the page does not duplicate entries.
            // Only the power stack node's return value is kept, to track its changes.
            IDataElementNode node = AddParameterIfPresent(stackParameters, Tag.PowerStack);
            if(node != null)
            {
                stackSize = node;
                stackSize.PropertyChanged += stackChanged;
                // Invokes the handler once straight away so it runs for the node's current value,
                // not only on later changes.
                this.parameter_PropertyChanged(null, null);
            } 
            AddParameterIfPresent(stackParameters, Tag.DriveName);

            base.EnteringPage();

            
        }
    }
}
