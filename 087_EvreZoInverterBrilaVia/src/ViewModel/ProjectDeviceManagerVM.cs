/*
 * Backs a window that lists the devices in a repository and updates the project using a device the
 * user selects. The device lists, the current and selected device descriptions, and the update
 * itself all belong to an injected device update manager; this view model adds name grouping to
 * the lists and wires up the commands. Running the update disables the view, calls the manager,
 * then raises RequestClose. The update command is enabled only while a device description is
 * selected.
 */
using EvreZo.Inverter.BrilaVia.ViewModel.Command;
using System.ComponentModel;
using EvreZo.Inverter.BrilaVia.Interfaces;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Seldelio.Common.Interfaces;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class ProjectDeviceManagerVM : ViewModelBaseNoEvents, IRequestCloseViewModel
    {

        #region Private
        private IDeviceUpdateManager deviceUpdateManager;
        private RelayCommand updateUsingSelectedDeviceCommand;
        private RelayCommand openDeviceRepositoryCommand;
        #endregion

        #region View Model Model (MVVM)

        public ICollectionView AllDevicesInRepository
        {
            get
            {
                // The grouping on DeviceInfo.Name is added to the shared default view only once.
                var cView = CollectionViewSource.GetDefaultView(deviceUpdateManager.AllDevicesInRepository);
                // GetDefaultView returns the same view for the same collection on every read, so
                // without this check each property get would add another identical grouping level.
                if (cView.GroupDescriptions.Count == 0)
                {
                    PropertyGroupDescription groupDescriptionTopic = new PropertyGroupDescription("DeviceInfo.Name");
                    cView.GroupDescriptions.Add(groupDescriptionTopic);
                }
                return cView;
            }
        }

        public ICollectionView AC30DevicesInRepository
        {
            get
            {
                // The same single grouping, here on the AC30 collection.
                var cView = CollectionViewSource.GetDefaultView(deviceUpdateManager.AC30DevicesInRepository);
                if (cView.GroupDescriptions.Count == 0)
                {
                    PropertyGroupDescription groupDescriptionTopic = new PropertyGroupDescription("DeviceInfo.Name");
                    cView.GroupDescriptions.Add(groupDescriptionTopic);
                }
                return cView;
            }
        }

        /// <summary>
        /// Read-only pass-through; no change notification is raised for it here.
        /// </summary>
        public PELTELOR.ElreVia.DeviceObject.IDeviceDescription CurrentDeviceDescription
        {
            get { return deviceUpdateManager.CurrentDeviceDescription; }
        }

        public PELTELOR.ElreVia.DeviceObject.IDeviceDescription SelectedDeviceDescription
        {
            get { return deviceUpdateManager.SelectedDeviceDescription; }
            set
            {
                // Stored on the manager. The getter reads it back from there, and
                // CanUpdateUsingSelectedDevice depends on it.
                deviceUpdateManager.SelectedDeviceDescription = value;
                OnPropertyChanged("SelectedDeviceDescription");
            }
        }
        #endregion


        #region Constructor
        public ProjectDeviceManagerVM(IDeviceUpdateManager deviceUpdateManager)
        {
            // IsEnabled comes from the base class. It starts true here and is cleared only when
            // the update runs.
            IsEnabled = true;
            this.deviceUpdateManager = deviceUpdateManager;
        }
        #endregion


        #region Open Device Repository (Command)

        public ICommand OpenDeviceRepositoryCommand
        {
            get
            {
                if (openDeviceRepositoryCommand == null)
                {
                    openDeviceRepositoryCommand = new RelayCommand(
                        () => OpenDeviceRepository(), () => CanOpenDeviceRepository);
                }

                return openDeviceRepositoryCommand;
            }
        }

        public void OpenDeviceRepository()
        {
            // Opening the repository is left entirely to the manager.
            deviceUpdateManager.OpenDeviceRepository();
        }

        public bool CanOpenDeviceRepository
        {
            get
            {
                return true;
            }
        }

        #endregion


        #region Update using Selected Device (Command)

        public ICommand UpdateUsingSelectedDeviceCommand
        {
            get
            {
                if (updateUsingSelectedDeviceCommand == null)
                {
                    updateUsingSelectedDeviceCommand = new RelayCommand(
                        () => UpdateUsingSelectedDevice(), () => CanUpdateUsingSelectedDevice);
                }

                return updateUsingSelectedDeviceCommand;
            }
        }

        public void UpdateUsingSelectedDevice()
        {
            // The view is disabled before the update runs. It is not re-enabled here, since
            // closing is requested right after the update.
            IsEnabled = false;
            deviceUpdateManager.UpdateUsingSelectedDevice();
            CloseWindow();
        }

        public bool CanUpdateUsingSelectedDevice
        {
            get
            {
                return SelectedDeviceDescription != null;
            }
        }
        #endregion

        #region Close Window (Command)

        /// <summary>
        /// Handlers receive this view model as the sender, with empty routed event arguments.
        /// </summary>
        public event RoutedEventHandler RequestClose;
        private void CloseWindow()
        {
            // With no handler attached, the request is dropped and nothing is closed.
            if (RequestClose != null) RequestClose(this, new RoutedEventArgs());
        }

        #endregion

        #region Dispose
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

    }
}
