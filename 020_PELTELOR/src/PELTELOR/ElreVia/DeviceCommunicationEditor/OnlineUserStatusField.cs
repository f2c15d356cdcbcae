using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    /// <summary>
    /// Model representing the data of the status field of the online user name
    /// </summary>
    internal class OnlineUserStatusFieldModel : IDisposable
    {
        private IOnlineApplication _onlApp = null;
        private String _onlineUserName = String.Empty;
        private String _onlineDeviceName = String.Empty;
        private String _deviceName = String.Empty;
        private String _targetVendor = String.Empty;
        private String _targetNodeName = String.Empty;
        private String _targetNodeAddress = String.Empty;

        /// <summary>
        /// Initializes the model.
        /// </summary>
        internal OnlineUserStatusFieldModel()
        {
            // The model subscribes to global events, so it must be disposed or these handlers keep
            // it alive.
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnApplicationLoginOrLogout);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnApplicationLoginOrLogout);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }

        /// <summary>
        /// Moves the active-application handler to the new primary project so only that project's
        /// changes trigger an update.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (oldProject != null)
                oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;

            if (newProject != null)
                newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
        }

        private void OnActiveApplicationChanged(IProject project)
        {
            Update();
        }

        /// <summary>
        /// Disposes the model.
        /// </summary>
        public void Dispose()
        {
            APEnvironment.OnlineMgr.AfterApplicationLogin -= OnApplicationLoginOrLogout;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnApplicationLoginOrLogout;

            // Only the current primary project is unsubscribed; this relies on
            // OnPrimaryProjectSwitched having already detached earlier projects.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                APEnvironment.Engine.Projects.PrimaryProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
        }

        private void OnApplicationLoginOrLogout(object sender, OnlineEventArgs e)
        {
            Update();
        }

        /// <summary>
        /// Re-reads the active application of the primary project and caches all texts shown by the
        /// status field.
        /// </summary>
        private void Update()
        {
            try
            {
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                // With no primary project the lookup uses Guid.Empty.
                Guid activeAppGuid = (primaryProject != null) ? primaryProject.ActiveApplication : Guid.Empty;
                _onlApp = APEnvironment.OnlineMgr.GetApplication(activeAppGuid);

                if (IsOnline)
                {
                    // Clears the previous texts first so values from a former device do not remain
                    // when the new device supports fewer interfaces.
                    ResetTexts();

                    // The user name may be null here, and the status text then formats it as
                    // empty.
                    _onlineUserName = _onlApp.Equals(Guid.Empty) ? null : UserManagement.UserManagementHelper.GetOnlineUserName(_onlApp.OnlineDevice);

                    // Each optional device interface fills only its own fields; unsupported ones
                    // keep their value from ResetTexts.
                    if (_onlApp.OnlineDevice is IOnlineDevice4)
                    {
                        IDeviceAddress iDeviceAddress = ((IOnlineDevice4)_onlApp.OnlineDevice).GetDeviceAddressInUse();
                        _targetNodeAddress = iDeviceAddress.ToString();
                    }

                    if (_onlApp.OnlineDevice is IOnlineDevice10)
                    {
                        Guid devObjGuid = ((IOnlineDevice10)_onlApp.OnlineDevice).DeviceObjectGuid;
                        // The device name falls back to empty when no object stub is found for the
                        // device object.
                        _deviceName = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, devObjGuid) != null ? APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, devObjGuid).Name : String.Empty;
                    }

                    // Fills the online device name, vendor and node name directly through ref
                    // parameters.
                    if (_onlApp.OnlineDevice is IOnlineDevice11)
                        ((_onlApp.OnlineDevice as IOnlineDevice11)).GetTargetIdent(out _onlineDeviceName, out _targetVendor, out _targetNodeName);
                }
                else
                {
                    ResetTexts();
                }
            }
            catch { }
        }

        private void ResetTexts()
        {
            // The device name is not reset here, so it keeps its last value until an
            // IOnlineDevice10 device replaces it.
            _onlineUserName = _onlineDeviceName = _targetVendor = _targetNodeName = _targetNodeAddress = String.Empty;
        }

        /// <summary>
        /// Returns true if the login to the current device was successful
        /// </summary>
        internal bool IsOnline
        {
            // Online means an application exists for the active application and it has an online
            // device.
            get { return _onlApp != null && _onlApp.OnlineDevice != null; }
        }

        /// <summary>
        /// Gets the current online user name.
        /// </summary>
        internal String OnlineUserName
        {
            get { return _onlineUserName; }
        }

        /// <summary>
        /// Gets the name of the online device
        /// </summary>
        internal String OnlineDeviceName
        {
            get { return _onlineDeviceName; }
        }

        /// <summary>
        /// Gets the name of the device
        /// </summary>
        internal String DeviceName
        {
            get { return _deviceName; }
        }

        /// <summary>
        /// Gets the node name of target system
        /// </summary>
        internal String TargetNodeName
        {
            get { return _targetNodeName; }
        }

        /// <summary>
        /// Gets the node address of target system
        /// </summary>
        internal String TargetNodeAddress
        {
            get { return _targetNodeAddress; }
        }
    }

    /// <summary>
    /// Status field displays the current online user name.
    /// </summary>
    [TypeGuid("{20A2C813-0253-495E-8EFC-E9D0076F999D}")]
    public class OnlineUserStatusField : ITextStatusField, IHasToolTip
    {
        private OnlineUserStatusFieldModel _model;

        /// <summary>
        /// Initializes the status field.
        /// </summary>
        public OnlineUserStatusField()
        {
            _model = new OnlineUserStatusFieldModel();
        }

        /// <summary>
        /// Gets the background color.
        /// </summary>
        public Color BackColor
        {
            get { return Color.Transparent; }
        }

        /// <summary>
        /// Gets the command which should be invoked when the field is double clicked.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the foreground color.
        /// </summary>
        public Color ForeColor
        {
            get { return Color.Black; }
        }

        /// <summary>
        /// Gets the text which should be displayed.
        /// </summary>
        public string Text
        {
            get
            {
                // When offline the anonymous label is shown instead of the cached user name.
                return String.Format(Strings.OnlineUser, _model.IsOnline ? _model.OnlineUserName : Strings.Anonymous);
            }
        }

        /// <summary>
        /// Gets the tool tip text.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if (_model.IsOnline)
                    return String.Format(Strings.ToolTipOnlineUserStatusField, _model.DeviceName, _model.OnlineDeviceName, _model.TargetNodeName, _model.TargetNodeAddress);

                return String.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the field is visible.
        /// </summary>
        public bool Visible
        {
            get { return _model.IsOnline; }
        }

        /// <summary>
        /// Gets the width of the field in pixels.
        /// </summary>
        public int Width
        {
            get { return 200; }
        }
    }
}
