/*
 * Shows the communication settings of a PLC data source provider on one editor page and writes the
 * user's edits back into them. LoadDataSourceObject copies the values from the object to read into
 * the controls while _bDuringLoad is set. Each change handler then writes one value into the
 * _Communication of the object to modify, and calls LoadDataSourceObject again when no such object
 * is returned, which puts the stored value back. The address derivation radio buttons go through
 * TypeChanged into EnableControls, which enables fields and collapses or expands the manual panel
 * by a height kept in _manualConfigPanelHeight. The search checkboxes and combos are merged into
 * one flag set by SetSearchFlags, and an obsolete login type found on load is replaced by a call
 * queued to the primary thread.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Editor page for the communication part of a standard PLC data source; it needs the parent
	/// editor at construction and reads and writes the provider only through that editor's read and
	/// modify objects.
	/// </summary>
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_data_source.htm")]
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/Data_Source_configuration.htm")]
	public class StandardPLCDataSourceCommunicationEditor : UserControl, IDataSourceEditorPage
	{
		#region IDataSourcePageContent Members

		/// <summary>
		/// Source of the read and modify meta objects, and of the project handle and object guid
		/// used when the object is fetched again from the object manager.
		/// </summary>
		private IEditor _parentEditor;
		/// <summary>
		/// True while this code fills controls itself, so the change handlers that fire from those
		/// assignments neither write back into the object nor reload.
		/// </summary>
		private bool _bDuringLoad;
		/// <summary>
		/// Returns a provider only when the meta object exists and is flagged IsToModify; the
		/// handlers treat null as "not editable" and restore the stored values.
		/// </summary>
		public IDataSourceProvider GetObjectToModify()
		{
			IMetaObject objToModify = _parentEditor.GetObjectToModify();
			if( objToModify != null && objToModify.IsToModify )
				return ((IDataSourceObject)objToModify.Object).Provider;
			
			return null;
		}

		/// <summary>
		/// Unlike GetObjectToModify, this needs no modify flag, so it yields a provider whenever
		/// the editor has an object at all.
		/// </summary>
		public IDataSourceProvider GetObjectToRead()
		{
			IMetaObject objToRead = _parentEditor.GetObjectToRead();
			if( objToRead != null )
				return ((IDataSourceObject)objToRead.Object).Provider;

			return null;
		}

        /// <summary>
        /// Records whether the manual panel's height is currently counted in the splitter distance
        /// and group height, so EnableControls removes or adds it only once per switch.
        /// </summary>
        bool _manualConfigurationExpanded = true;
        /// <summary>
        /// Height of the manual panel, taken in the constructor and rescaled on DPI changes; used
        /// as the amount to collapse or expand.
        /// </summary>
        int _manualConfigPanelHeight;
		
        /// <summary>
        /// Keeps the stored panel height in step with scaling, so collapsing after a scale change
        /// removes the scaled height; for example 120 at a factor of 1.5 becomes 180.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            _manualConfigPanelHeight = (int)(_manualConfigPanelHeight * factor.Height);
        }

		/// <summary>
		/// Fills every control from the stored communication settings. Assigning to controls fires
		/// their handlers, which skip writing because _bDuringLoad is set; the finally block clears
		/// the flag even when an exception ends the load.
		/// </summary>
		public void LoadDataSourceObject()
		{
			this._bDuringLoad = true;
			try
			{
                // Expects the read object's provider to derive from
                // StandardPLCDataSourceProviderBase; the cast below throws otherwise.
                IDataSourceProvider prov = ((IDataSourceObject)_parentEditor.GetObjectToRead().Object).Provider;
                Debug.Assert(prov is StandardPLCDataSourceProviderBase);

                StandardPLCDataSourceCommunication comm = ((StandardPLCDataSourceProviderBase)prov)._Communication;

                _tbAddress.Text = comm.TargetAddress;
                _tbMonitoringBuffer.Text = comm.ServiceBufferSize.ToString();
                _tbDefaultCommBuffer.Text = comm.InitialCommBufferSize.ToString();
                _tbUpdateRate.Text = comm.CycleTime.ToString();

                // Only Detect counts as automatic; every other derivation type leaves the manual
                // choice set, and a value outside the listed cases changes none of the inner radio
                // buttons.
                bool bManual = true;
                switch (comm.AddressDerivationType)
                {
                    case PlcCommAddressDerivation.WithoutManualSettings:
                        _rbFixCommAddr.Checked = true;
                        break;
                    case PlcCommAddressDerivation.NetworkScan:
                        _rbNetworkScanCommAddr.Checked = true;
                        break;
                    case PlcCommAddressDerivation.Complete:
                        _rbAutomaticCommAddr.Checked = true;
                        break;
                    case PlcCommAddressDerivation.Detect:
                        bManual = false;
                        break;
                }

                // These assignments raise CheckedChanged and so reach TypeChanged, which does
                // nothing during load; EnableControls at the end of the load sets the layout
                // instead.
                _rbAutomatic.Checked = !bManual;
                _rbManual.Checked = bManual;

                _tbNodeName.Text = comm.NetworkScanNodeName;
                _tbTargetType.Text = comm.NetworkScanTargetType.ToString();
                _tbTargetId.Text = comm.NetworkScanTargetId;
                _tbTargetVersion.Text = comm.NetworkScanTargetVersion;
                _tbNetworkLocation.Text = comm.NetworkScanChildOf;

                // With no search types offered the combo is hidden and keeps SelectedIndex -1,
                // which SetSearchFlags later turns into SearchMultiple.
                string[] items = comm.PossibleSearchTypes;
                if (items == null || items.Length == 0)
                {
                    _cbSearchType.Hide();
                }
                else
                {
                    _cbSearchType.Items.Clear();
                    _cbSearchType.Items.AddRange(items);

                    // Index 0 stands for SearchFirst and index 1 for every other case;
                    // SetSearchFlags maps the index back the same way, so the item order must
                    // follow that.
                    if ((comm.NetworkScanFlags & PlcCommNetworkScanSearchTypeFlags.SearchFirst) != 0)
                    {
                        _cbSearchType.SelectedIndex = 0;
                    }
                    else
                    {
                        _cbSearchType.SelectedIndex = 1;
                    }
                }

                items = comm.PossibleNetworkLocationTypes;

                if (items == null || items.Length == 0)
                {
                    _cbNetworkLocationType.Hide();
                    _chkNetworkLocation.Hide();
                    _tbNetworkLocation.Hide();
                }
                else
                {
                    _cbNetworkLocationType.Items.Clear();
                    _cbNetworkLocationType.Items.AddRange(items);
                    // The enum value is used directly as the list index, so the item order must
                    // match NetworkLocationType.
                    _cbNetworkLocationType.SelectedIndex = (int)comm.NetworkLocation;

                    // The location type handler skips its visibility update during load, so the
                    // text box is hidden here when no location is used.
                    if (comm.NetworkLocation == NetworkLocationType.NotUsed)
                    {
                        _tbNetworkLocation.Hide();
                    }
                }

                _cbNodeName.Checked = (comm.NetworkScanFlags & PlcCommNetworkScanSearchTypeFlags.SearchNodeName) != 0;
                _cbTargetType.Checked = (comm.NetworkScanFlags & PlcCommNetworkScanSearchTypeFlags.SearchTargetType) != 0;
                _cbTargetId.Checked = (comm.NetworkScanFlags & PlcCommNetworkScanSearchTypeFlags.SearchTargetId) != 0;
                _cbTargetVersion.Checked = (comm.NetworkScanFlags & PlcCommNetworkScanSearchTypeFlags.SearchTargetVersion) != 0;

                // The location checkbox is ticked when either child-of flag is present, whichever
                // kind of parent it names.
                _chkNetworkLocation.Checked = (comm.NetworkScanFlags & (PlcCommNetworkScanSearchTypeFlags.SearchChildOfUseAddress | PlcCommNetworkScanSearchTypeFlags.SearchChildOfUsePlc)) != 0;

                _cbUpdateWhileInStop.Checked = comm.UpdateWhileInStop;

                _cbLoginType.Items.Clear();
                _cbLoginType.Items.AddRange(comm.PossibleLoginTypes);
                _tbUserName.Text = comm.Credentials.UserName;
                _tbPassword.Text = comm.Credentials.Password;

                // The obsolete type gets an extra list item so that its enum index has an entry to
                // select, and the stored object is switched to a supported type in a later queued
                // call.
                if (comm.LoginType == LoginType.WithoutDeviceLogin)
                {
                    ScheduleUpdateOfObsoleteLoginType();
                    _cbLoginType.Items.Add(Strings.WithoutDeviceLogin_NoLongerSupported);
                }
                // Selecting an index runs the login handler; it skips the write during load but
                // still sets whether the credentials panel is enabled, because that line sits
                // outside its guard.
                _cbLoginType.SelectedIndex = (int)comm.LoginType;
                EnableControls(comm.AddressDerivationType);
            }
			finally
			{
				this._bDuringLoad = false;
			}		
		}

        /// <summary>
        /// Posts an information message and queues the conversion on the primary thread instead of
        /// changing the object while it is being loaded.
        /// </summary>
        void ScheduleUpdateOfObsoleteLoginType()
        {
            APEnvironment.MessageStorage.AddMessage(DataserverMessageCategory.Singleton, new Message(Strings.WithoutDeviceLogin_AutomaticUpdate, Severity.Information));
            ((IEngine)APEnvironment.Engine).InvokeInPrimaryThread(new Action(TryToUpdateLoginTypeForObsoleteType), null, true);
        }

        /// <summary>
        /// Fetches the object for modification by project handle and object guid, sets login type
        /// User with empty credentials, and always hands the object back through SetObject in
        /// finally once it was obtained. Exceptions are discarded, so a failed change still hands
        /// back the object.
        /// </summary>
        void TryToUpdateLoginTypeForObsoleteType()
        {
            IMetaObject obj = null;
            try
            {
                obj = APEnvironment.ObjectMgr.GetObjectToModify(_parentEditor.ProjectHandle, _parentEditor.ObjectGuid);
                StandardPLCDataSourceCommunication comm = ((StandardPLCDataSourceProviderBase)((IDataSourceObject)obj.Object).Provider)._Communication;
                comm.LoginType = LoginType.User;
                comm.Credentials.UserName = string.Empty;
                comm.Credentials.Password = string.Empty;
            }
            catch { }
            finally
            {
                if(obj != null) APEnvironment.ObjectMgr.SetObject(obj, true, null);
            }
        }

		/// <summary>
		/// No icon is supplied for this page.
		/// </summary>
		public System.Drawing.Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Tab title taken from the Strings resource under the key CommunicationPageName.
		/// </summary>
		public string PageName
		{
			get {return ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CommunicationPageName");}
		}

		public Control Control
		{
			get { return this;}
		}

		/// <summary>
		/// Rereads all values, for example after the object was changed elsewhere.
		/// </summary>
		public void Reload()
		{
			LoadDataSourceObject();
		}
		#endregion

		/// <summary>
		/// InitializeComponent must come first, because the symbolic setup and the height capture
		/// both use controls it creates.
		/// </summary>
		public StandardPLCDataSourceCommunicationEditor(IEditor parentEditor)
		{
			_parentEditor = parentEditor;
			InitializeComponent();
            InitializeSymbolicConfiguration();

            _manualConfigPanelHeight = _panelManualConfiguration.Height;
		}

		#region Event Handling	
		/// <summary>
		/// Copies address data from the device that owns the application: the plain address for a
		/// fixed address, or the scan fields for a network scan. Other modes change nothing, and
		/// EnableControls disables the link for them. Any exception is shown as an error message.
		/// </summary>
		private void _llFromProject_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
            try
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                IMetaObjectStub plc = Utilities.GetOwningDevice(((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, prov.ApplicationGuid);

                if(_rbFixCommAddr.Checked)
                {
                    // Writes both the object and the text box; the text box's handler then stores
                    // the same address again.
                    _tbAddress.Text = prov._Communication.TargetAddress = Utilities.GetDeviceCommAddress(plc);
                }
                else if(_rbNetworkScanCommAddr.Checked)
                {
                    // Fills the scan settings directly in the object; the text boxes are then
                    // refreshed, and each refresh passes the same value through its own change
                    // handler.
                    Utilities.GetDeviceCommunicationSettings(plc, prov._Communication);

                    _tbNodeName.Text = prov._Communication.NetworkScanNodeName;
                    _tbTargetType.Text = prov._Communication.NetworkScanTargetType.ToString();
                    _tbTargetId.Text = prov._Communication.NetworkScanTargetId;
                    _tbTargetVersion.Text = prov._Communication.NetworkScanTargetVersion;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "DataSourceObject_CommFromProject_Error", new object[0]);
            }
		}

		/// <summary>
		/// Only shows or hides the buffer fields; nothing is stored.
		/// </summary>
		private void _cbExpertSettings_CheckedChanged(object sender, System.EventArgs e)
		{
			_pnExpert.Visible = _cbExpertSettings.Checked;
		}

		/// <summary>
		/// Pattern shared by the text handlers: skip during load, reload when the object cannot be
		/// modified, which puts the stored text back, otherwise store the new text.
		/// </summary>
		private void _tbAddress_TextChanged(object sender, System.EventArgs e)
		{
			if(!this._bDuringLoad)
			{
				StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
				if(prov == null)
				{
					LoadDataSourceObject();
					return;
				}
				prov._Communication.TargetAddress = _tbAddress.Text;
			}
		}

		/// <summary>
		/// The value is stored only when the text parses as an Int32; "", "abc" or "3000000000"
		/// show the error mark and leave the stored size unchanged.
		/// </summary>
		private void _tbDefaultCommBuffer_TextChanged(object sender, System.EventArgs e)
		{
			if(!this._bDuringLoad)
			{
				StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
				if(prov == null)
				{
					LoadDataSourceObject();
					return;
				}
				int bufferSize = 0;
				try
				{
					bufferSize = Int32.Parse(_tbDefaultCommBuffer.Text);
					_errorProvider.SetError(_tbDefaultCommBuffer, null);
					prov._Communication.InitialCommBufferSize = bufferSize;
				}
				catch
				{
					_errorProvider.SetError(_tbDefaultCommBuffer, Strings.IntValueRequested);
				}
			}
		}

		private void _tbMonitoringBuffer_TextChanged(object sender, System.EventArgs e)
		{
			if(!this._bDuringLoad)
			{
				StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
				if(prov == null)
				{
					LoadDataSourceObject();
					return;
				}
				int bufferSize = 0;
				try
				{
					bufferSize = Int32.Parse(_tbMonitoringBuffer.Text);
					_errorProvider.SetError(_tbMonitoringBuffer, null);
					prov._Communication.ServiceBufferSize = bufferSize;
				}
				catch
				{
					_errorProvider.SetError(_tbMonitoringBuffer, Strings.IntValueRequested);
				}
			}
		}

		/// <summary>
		/// Parsed as UInt32, so input such as "-5" is rejected with the error mark before anything
		/// is stored.
		/// </summary>
		private void _tbUpdateRate_TextChanged(object sender, System.EventArgs e)
		{
			if(!this._bDuringLoad)
			{
				StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
				if(prov == null)
				{
					LoadDataSourceObject();
					return;
				}
				uint dwVal = 0;
				try
				{
					dwVal = UInt32.Parse(_tbUpdateRate.Text);
					_errorProvider.SetError(_tbUpdateRate, null);
					prov._Communication.CycleTime = (int)dwVal;
				}
				catch
				{
					_errorProvider.SetError(_tbUpdateRate, Strings.IntValueRequested);
				}
			}
		}

		/// <summary>
		/// Swallows typed characters while the object cannot be modified; text changed by any other
		/// route is still caught by the TextChanged handlers, which reload.
		/// </summary>
		private void OnChangingKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if( GetObjectToModify() == null )
				e.Handled = true;
		}

		/// <summary>
		/// Runs once from the constructor. The monitoring mode controls stay visible only for a
		/// symbolic provider that offers at least one mode, and setting the index here already runs
		/// the selection handler because _bDuringLoad is false.
		/// </summary>
		private void InitializeSymbolicConfiguration()
		{
			// set symbolic monitoring controls 
			// (only for symbolic monitoring supporting plcs)

			StandardSymbolicDataSourceProvider prov = GetObjectToRead() as StandardSymbolicDataSourceProvider;
			
			if(prov == null)
			{
				_lblSymMonitoringType.Hide();
				_cbMonitoringType.Hide();
				return;
			}

			string[] monModes = prov.PossibleMonitoringModes;

			if(monModes == null || monModes.Length == 0)
			{
				_lblSymMonitoringType.Hide();
				_cbMonitoringType.Hide();
				return;
			}

			_cbMonitoringType.Items.AddRange(monModes);
			
			_cbMonitoringType.SelectedIndex = prov.MonitoringModeIndex;
		}

		/// <summary>
		/// When the object cannot be modified, only this combo is reset to the stored index instead
		/// of a full reload; otherwise the modify object is cast to the symbolic provider and given
		/// the new index.
		/// </summary>
		private void _cbMonitoringType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(!_bDuringLoad)
			{
				IDataSourceProvider modifyObject = GetObjectToModify();

				StandardSymbolicDataSourceProvider readObject = GetObjectToRead() as StandardSymbolicDataSourceProvider;
				
				if(modifyObject == null)
				{
					if(readObject != null)
						_cbMonitoringType.SelectedIndex = readObject.MonitoringModeIndex;
					
					return;
				}

				((StandardSymbolicDataSourceProvider)modifyObject).MonitoringModeIndex = _cbMonitoringType.SelectedIndex;
			}
		
		}

        /// <summary>
        /// Derives each control's enabled state from the derivation type alone, so it can be called
        /// on load and on every type change.
        /// </summary>
        private void EnableControls(PlcCommAddressDerivation addrDerivationType)
        {
            _tbAddress.Enabled = (addrDerivationType == PlcCommAddressDerivation.WithoutManualSettings);

            // A scan text box is enabled only in network scan mode and only when its own checkbox
            // is ticked; for example, NetworkScan with node name unticked leaves _tbNodeName
            // disabled.
            bool bEnable = (addrDerivationType == PlcCommAddressDerivation.NetworkScan);

            _tbNodeName.Enabled = bEnable && _cbNodeName.Checked;
            _tbTargetType.Enabled = bEnable && _cbTargetType.Checked;
            _tbTargetId.Enabled = bEnable && _cbTargetId.Checked;
            _tbTargetVersion.Enabled = bEnable && _cbTargetVersion.Checked;

            _cbSearchType.Enabled = 
            _cbNodeName.Enabled =
            _cbTargetType.Enabled = 
            _cbTargetId.Enabled = 
            _cbTargetVersion.Enabled = 
            _chkNetworkLocation.Enabled = bEnable;

            _cbNetworkLocationType.Enabled = bEnable && _chkNetworkLocation.Checked;
            _tbNetworkLocation.Enabled = bEnable && _chkNetworkLocation.Checked;

            // The link is enabled only for the two modes that _llFromProject_LinkClicked handles.
            _llFromProject.Enabled = addrDerivationType == PlcCommAddressDerivation.WithoutManualSettings ||
                addrDerivationType == PlcCommAddressDerivation.NetworkScan;

            // Detect collapses the manual panel by subtracting its height from the splitter
            // distance and the group height; the flag prevents a second subtraction on repeated
            // calls.
            if (addrDerivationType == PlcCommAddressDerivation.Detect)
            {
                if (_manualConfigurationExpanded)
                {
                    // groupbox manual mode 
                    _splitterComm.SplitterDistance -= _manualConfigPanelHeight;
                    _groupCommAddress.Height -= _manualConfigPanelHeight;
                    _panelManualConfiguration.Hide();
                    _manualConfigurationExpanded = false;
                }
                ShowAndFillCommHintLabel();
            }
            else
            {
                // Reverses the collapse with the same height, so the group and splitter return to
                // their expanded size.
                if (!_manualConfigurationExpanded)
                {
                    _splitterComm.SplitterDistance += _manualConfigPanelHeight;
                    // groupbox manual mode 
                    _groupCommAddress.Height += _manualConfigPanelHeight;
                    _panelManualConfiguration.Show();
                    _manualConfigurationExpanded = true;
                }
                _lblCommHint.Hide();
            }
        }

        /// <summary>
        /// Shows what automatic detection would use. The text stays "[Undetermined]" unless the
        /// owning device exists and yields scan information; then it is "[device] (target)" when no
        /// IP address and port is set, and a fixed message otherwise.
        /// </summary>
        private void ShowAndFillCommHintLabel()
        {
            _lblCommHint.Show();

            StandardPLCDataSourceProviderBase prov = GetObjectToRead() as StandardPLCDataSourceProviderBase;

            string commAddr = string.Format("[{0}]", Strings.Undetermined);

            if (prov != null)
            {
                int prjHandle = this._parentEditor.ProjectHandle;
                Guid devGuid = prov.ApplicationGuid;

                if (APEnvironment.ObjectMgr.ExistsObject(prjHandle, devGuid))
                {
                    IScanInformation scanInfo = Utilities.GetDeviceCommScanInfo(Utilities.GetOwningDevice(prjHandle, devGuid));

                    if (scanInfo != null)
                    {
                        if (string.IsNullOrEmpty(scanInfo.IPAddressAndPort))
                        {
                            commAddr = string.Format("[{0}] ({1})", scanInfo.DeviceName, scanInfo.TargetName);
                        }
                        else
                        {
                            commAddr = Strings.TCPConnectionNotYetImplemented;
                        }
                    }
                }
            }

            _lblCommHint.Text = commAddr;
        }

        private void _tbNodeName_TextChanged(object sender, System.EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.NetworkScanNodeName = _tbNodeName.Text;
            }
        }

        /// <summary>
        /// Same pattern as the other text handlers, with an Int32 parse; text that does not parse
        /// keeps the stored target type and shows the error mark.
        /// </summary>
        private void _tbTargetType_TextChanged(object sender, System.EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                StandardPLCDataSourceCommunication comm = prov._Communication;
                try
                {
                    int nVal = Int32.Parse(_tbTargetType.Text);
                    _errorProvider.SetError(_tbTargetType, null);
                    comm.NetworkScanTargetType = nVal;
                }
                catch
                {
                    _errorProvider.SetError(_tbTargetType, Strings.IntValueRequested);
                }
            }
        }

        private void _tbTargetId_TextChanged(object sender, System.EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.NetworkScanTargetId = _tbTargetId.Text;
            }
        }

        private void _tbTargetVersion_TextChanged(object sender, System.EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.NetworkScanTargetVersion = _tbTargetVersion.Text;
            }
        }


        private void _tbNetworkLocation_TextChanged(object sender, System.EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.NetworkScanChildOf = _tbNetworkLocation.Text;
            }
        }

        /// <summary>
        /// Rebuilds the whole flag set from the current controls on every call instead of toggling
        /// one bit, so the stored flags match all controls at once. For example node name and
        /// target id ticked, location unticked and search index 0 give SearchNodeName,
        /// SearchTargetId and SearchFirst. The set is computed even during load, but it is stored
        /// only outside load.
        /// </summary>
        private void SetSearchFlags()
        {
            PlcCommNetworkScanSearchTypeFlags flags = PlcCommNetworkScanSearchTypeFlags.None;

            if (_cbNodeName.Checked)
                flags |= PlcCommNetworkScanSearchTypeFlags.SearchNodeName;

            if (_cbTargetType.Checked)
                flags |= PlcCommNetworkScanSearchTypeFlags.SearchTargetType;

            if (_cbTargetId.Checked)
                flags |= PlcCommNetworkScanSearchTypeFlags.SearchTargetId;

            if (_cbTargetVersion.Checked)
                flags |= PlcCommNetworkScanSearchTypeFlags.SearchTargetVersion;

            if (_chkNetworkLocation.Checked)
            {
                // The combo index is read as a NetworkLocationType; values not listed, such as
                // NotUsed, add no location flag.
                switch ((NetworkLocationType)_cbNetworkLocationType.SelectedIndex)
                {
                    case NetworkLocationType.DirectChildOfPlc:
                        flags |= PlcCommNetworkScanSearchTypeFlags.SearchChildOfUsePlc;
                        break;
                    case NetworkLocationType.DirectChildOfAddress:
                        flags |= PlcCommNetworkScanSearchTypeFlags.SearchChildOfUseAddress;
                        break;
                    case NetworkLocationType.DirectChildOfPlcOrAddress:
                        flags |= PlcCommNetworkScanSearchTypeFlags.SearchChildOfUsePlc;
                        if (_cbNetworkLocationType.SelectedIndex == 2)
                            flags |= PlcCommNetworkScanSearchTypeFlags.SearchChildOfUseAddress;
                        break;
                }
            }

            // Index 0 adds SearchFirst; any other index, including -1 for a hidden empty combo,
            // adds SearchMultiple.
            if (_cbSearchType.SelectedIndex == 0)
            {
                flags |= PlcCommNetworkScanSearchTypeFlags.SearchFirst;
            }
            else
            {
                flags |= PlcCommNetworkScanSearchTypeFlags.SearchMultiple;
            }

            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.NetworkScanFlags = flags;
            }
        }

        private void _cbSearchType_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetSearchFlags();
        }

        /// <summary>
        /// The checkbox handlers have no load guard: they set the text box state at once, and
        /// SetSearchFlags itself skips storing during load, after which EnableControls sets the
        /// final states.
        /// </summary>
        private void _cbNodeName_CheckedChanged(object sender, EventArgs e)
        {
            _tbNodeName.Enabled = _cbNodeName.Checked;

            SetSearchFlags();
        }

        private void _cbTargetType_CheckedChanged(object sender, EventArgs e)
        {
            _tbTargetType.Enabled = _cbTargetType.Checked;

            SetSearchFlags();
        }

        private void _cbTargetId_CheckedChanged(object sender, EventArgs e)
        {
            _tbTargetId.Enabled = _cbTargetId.Checked;

            SetSearchFlags();
        }

        private void _cbTargetVersion_CheckedChanged(object sender, EventArgs e)
        {
            _tbTargetVersion.Enabled = _cbTargetVersion.Checked;

            SetSearchFlags();
        }

        /// <summary>
        /// The location text box is shown only for indexes 1 and 2, the choices that take a parent
        /// entry.
        /// </summary>
        private void _cbNetworkLocationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                _tbNetworkLocation.Visible = _cbNetworkLocationType.SelectedIndex == 1 ||
                    _cbNetworkLocationType.SelectedIndex == 2;

                SetSearchFlags();
            }
        }

        private void _chkNetworkLocation_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                _cbNetworkLocationType.Enabled = _chkNetworkLocation.Checked;
                _tbNetworkLocation.Enabled = _chkNetworkLocation.Checked;

                SetSearchFlags();
            }
        }

        /// <summary>
        /// When the object cannot be modified, the tick is flipped back under the load guard, so
        /// the reversal does not re-enter this handler's write path.
        /// </summary>
        private void _cbUpdateWhileInStop_CheckedChanged(object sender, EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    try
                    {
                        this._bDuringLoad = true;
                        _cbUpdateWhileInStop.Checked = !_cbUpdateWhileInStop.Checked;
                    }
                    finally
                    {
                        this._bDuringLoad = false;
                    }
                    return;
                }

                prov._Communication.UpdateWhileInStop = _cbUpdateWhileInStop.Checked;
            }
        }

        /// <summary>
        /// When the object cannot be modified, the stored login type is selected again under the
        /// load guard instead of doing a full reload.
        /// </summary>
        private void _cbLoginType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;

                if (prov == null)
                {
                    try
                    {
                        this._bDuringLoad = true;
                        prov = GetObjectToRead() as StandardPLCDataSourceProviderBase;
                        if(prov != null)
                            _cbLoginType.SelectedIndex = (int)prov._Communication.LoginType;
                    }
                    finally
                    {
                        this._bDuringLoad = false;
                    }
                    return;
                }

                // The index is cast to LoginType, which relies on the list order matching the
                // enum, as the load code also does.
                prov._Communication.LoginType = (LoginType)_cbLoginType.SelectedIndex;
            }

            // Runs on every path that gets here, including during load, so the credentials panel
            // always follows the selected index and is enabled only for User.
            _pnLoginCredentials.Enabled = _cbLoginType.SelectedIndex == (int)LoginType.User;
        }

        private void _tbUserName_TextChanged(object sender, EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.Credentials.UserName = _tbUserName.Text;
            }
        }

        private void _tbPassword_TextChanged(object sender, EventArgs e)
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                prov._Communication.Credentials.Password = _tbPassword.Text;
            }
        }

		/// <summary>
		/// CheckedChanged fires for both the button being cleared and the one being set; only the
		/// set one calls TypeChanged, so each switch stores the type once.
		/// </summary>
		private void _rbManualChanged(object sender, EventArgs e)
		{
            if (_rbManual.Checked)
            {
                TypeChanged();
            }
		}

        private void _rbAutomaticChanged(object sender, EventArgs e)
        {
            if (_rbAutomatic.Checked)
            {
                TypeChanged();
            }
        }

        private void _rbAutomaticCommAddrChanged(object sender, EventArgs e)
        {
            if (_rbAutomaticCommAddr.Checked)
                TypeChanged();
        }

        private void _rbFixCommAddrChanged(object sender, EventArgs e)
        {
            if (_rbFixCommAddr.Checked)
                TypeChanged();
        }

        private void _rbNetworkScanCommAddrChanged(object sender, EventArgs e)
		{
            if (_rbNetworkScanCommAddr.Checked)
                TypeChanged();
		}

        /// <summary>
        /// Maps the radio buttons to a derivation type: automatic always gives Detect whatever
        /// inner button is set; otherwise the inner button decides, and the remaining case is
        /// Complete.
        /// </summary>
        private void TypeChanged()
        {
            if (!this._bDuringLoad)
            {
                StandardPLCDataSourceProviderBase prov = GetObjectToModify() as StandardPLCDataSourceProviderBase;
                if (prov == null)
                {
                    LoadDataSourceObject();
                    return;
                }

                StandardPLCDataSourceCommunication comm = prov._Communication;

                if (_rbAutomatic.Checked)
                {
                    comm.AddressDerivationType = PlcCommAddressDerivation.Detect;
                }
                else
                {
                    if (_rbNetworkScanCommAddr.Checked)
                    {
                        comm.AddressDerivationType = PlcCommAddressDerivation.NetworkScan;
                    }
                    else if (_rbFixCommAddr.Checked)
                    {
                        comm.AddressDerivationType = PlcCommAddressDerivation.WithoutManualSettings;
                    }
                    else
                    {
                        // Under the load guard the fetched address is written without
                        // _tbAddress_TextChanged storing it again, and setting the radio button
                        // does not re-enter TypeChanged. Errors are discarded and Complete is
                        // stored either way.
                        try
                        {
                            this._bDuringLoad = true;
                            IMetaObjectStub plc = Utilities.GetOwningDevice(((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle, prov.ApplicationGuid);
                            _tbAddress.Text = prov._Communication.TargetAddress = Utilities.GetDeviceCommAddress(plc);
                            _rbAutomaticCommAddr.Checked = true;
                        }
                        catch { }
                        finally
                        {
                            this._bDuringLoad = false;
                        }
                        comm.AddressDerivationType = PlcCommAddressDerivation.Complete;
                    }
                }

                // Refreshes enabled states and the panel layout after every stored type change.
                EnableControls(comm.AddressDerivationType);
            }
        }

		#endregion

		#region Windows-Controls
		/// <summary>
		/// Controls created by InitializeComponent; the handlers in this class are attached to them
		/// there.
		/// </summary>
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox _cbSearchType;
		private System.Windows.Forms.Label _lbSearchType;
		private System.Windows.Forms.RadioButton _rbAutomatic;
		private System.Windows.Forms.TextBox _tbTargetVersion;
		private System.Windows.Forms.TextBox _tbTargetId;
		private System.Windows.Forms.TextBox _tbPassword;
		private System.Windows.Forms.CheckBox _cbNodeName;
		private System.Windows.Forms.ComboBox _cbNetworkLocationType;
		private System.Windows.Forms.CheckBox _chkNetworkLocation;
		private System.Windows.Forms.TextBox _tbUserName;
		private System.Windows.Forms.TextBox _tbNetworkLocation;
		private System.Windows.Forms.CheckBox _cbTargetVersion;
		private System.Windows.Forms.TextBox _tbTargetType;
		private System.Windows.Forms.TextBox _tbNodeName;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.GroupBox _groupCommAddress;
		private System.Windows.Forms.Panel _panelManualConfiguration;
        private System.Windows.Forms.RadioButton _rbAutomaticCommAddr;
        private System.Windows.Forms.RadioButton _rbFixCommAddr;
		private System.Windows.Forms.LinkLabel _llFromProject;
		private System.Windows.Forms.TextBox _tbAddress;
		private System.Windows.Forms.RadioButton _rbNetworkScanCommAddr;
		private System.Windows.Forms.CheckBox _cbTargetType;
		private System.Windows.Forms.CheckBox _cbTargetId;
		/// <summary>
		/// Splitter whose first panel is fixed and holds the address group; its distance is shifted
		/// by the manual panel height in EnableControls.
		/// </summary>
		private SplitContainerDpiAware _splitterComm;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox _cbUpdateWhileInStop;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox _tbUpdateRate;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel _pnLoginCredentials;
		private System.Windows.Forms.ComboBox _cbLoginType;
		private System.Windows.Forms.Label _lblSymMonitoringType;
		private System.Windows.Forms.ComboBox _cbMonitoringType;
		private System.Windows.Forms.Panel _pnExpert;
		private System.Windows.Forms.TextBox _tbMonitoringBuffer;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox _tbDefaultCommBuffer;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox _cbExpertSettings;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.RadioButton _rbManual;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.Label _lblCommHint;
		private IContainer components;
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Disposes the components container, which owns the error provider and tooltip, then the
		/// base control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls from localized resources and attaches all handlers before any load,
		/// which is why the handlers need the _bDuringLoad guard.
		/// </summary>
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StandardPLCDataSourceCommunicationEditor));
            this.label5 = new System.Windows.Forms.Label();
            this._cbSearchType = new System.Windows.Forms.ComboBox();
            this._lbSearchType = new System.Windows.Forms.Label();
            this._rbAutomatic = new System.Windows.Forms.RadioButton();
            this._tbTargetVersion = new System.Windows.Forms.TextBox();
            this._tbTargetId = new System.Windows.Forms.TextBox();
            this._tbPassword = new System.Windows.Forms.TextBox();
            this._cbNodeName = new System.Windows.Forms.CheckBox();
            this._cbNetworkLocationType = new System.Windows.Forms.ComboBox();
            this._chkNetworkLocation = new System.Windows.Forms.CheckBox();
            this._tbUserName = new System.Windows.Forms.TextBox();
            this._tbNetworkLocation = new System.Windows.Forms.TextBox();
            this._cbTargetVersion = new System.Windows.Forms.CheckBox();
            this._tbTargetType = new System.Windows.Forms.TextBox();
            this._tbNodeName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this._groupCommAddress = new System.Windows.Forms.GroupBox();
            this._lblCommHint = new System.Windows.Forms.Label();
            this._rbManual = new System.Windows.Forms.RadioButton();
            this._panelManualConfiguration = new System.Windows.Forms.Panel();
            this._rbAutomaticCommAddr = new System.Windows.Forms.RadioButton();
            this._rbFixCommAddr = new System.Windows.Forms.RadioButton();
            this._llFromProject = new System.Windows.Forms.LinkLabel();
            this._tbAddress = new System.Windows.Forms.TextBox();
            this._rbNetworkScanCommAddr = new System.Windows.Forms.RadioButton();
            this._cbTargetType = new System.Windows.Forms.CheckBox();
            this._cbTargetId = new System.Windows.Forms.CheckBox();
            this._splitterComm = new PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._cbUpdateWhileInStop = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this._tbUpdateRate = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this._pnLoginCredentials = new System.Windows.Forms.Panel();
            this._cbLoginType = new System.Windows.Forms.ComboBox();
            this._lblSymMonitoringType = new System.Windows.Forms.Label();
            this._cbMonitoringType = new System.Windows.Forms.ComboBox();
            this._pnExpert = new System.Windows.Forms.Panel();
            this._tbMonitoringBuffer = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._tbDefaultCommBuffer = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._cbExpertSettings = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._groupCommAddress.SuspendLayout();
            this._panelManualConfiguration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this._splitterComm).BeginInit();
            this._splitterComm.Panel1.SuspendLayout();
            this._splitterComm.Panel2.SuspendLayout();
            this._splitterComm.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this._pnLoginCredentials.SuspendLayout();
            this._pnExpert.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _cbSearchType
            // 
            resources.ApplyResources(this._cbSearchType, "_cbSearchType");
            this._cbSearchType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbSearchType.FormattingEnabled = true;
            this._cbSearchType.Name = "_cbSearchType";
            this._cbSearchType.SelectedIndexChanged += new System.EventHandler(this._cbSearchType_SelectedIndexChanged);
            // 
            // _lbSearchType
            // 
            resources.ApplyResources(this._lbSearchType, "_lbSearchType");
            this._lbSearchType.Name = "_lbSearchType";
            // 
            // _rbAutomatic
            // 
            resources.ApplyResources(this._rbAutomatic, "_rbAutomatic");
            this._rbAutomatic.Name = "_rbAutomatic";
            this._rbAutomatic.TabStop = true;
            this._toolTip.SetToolTip(this._rbAutomatic, resources.GetString("_rbAutomatic.ToolTip"));
            this._rbAutomatic.UseVisualStyleBackColor = true;
            this._rbAutomatic.CheckedChanged += new System.EventHandler(this._rbAutomaticChanged);
            // 
            // _tbTargetVersion
            // 
            resources.ApplyResources(this._tbTargetVersion, "_tbTargetVersion");
            this._tbTargetVersion.Name = "_tbTargetVersion";
            this._toolTip.SetToolTip(this._tbTargetVersion, resources.GetString("_tbTargetVersion.ToolTip"));
            this._tbTargetVersion.TextChanged += new System.EventHandler(this._tbTargetVersion_TextChanged);
            this._tbTargetVersion.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _tbTargetId
            // 
            resources.ApplyResources(this._tbTargetId, "_tbTargetId");
            this._tbTargetId.Name = "_tbTargetId";
            this._toolTip.SetToolTip(this._tbTargetId, resources.GetString("_tbTargetId.ToolTip"));
            this._tbTargetId.TextChanged += new System.EventHandler(this._tbTargetId_TextChanged);
            this._tbTargetId.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _tbPassword
            // 
            resources.ApplyResources(this._tbPassword, "_tbPassword");
            this._tbPassword.Name = "_tbPassword";
            this._tbPassword.TextChanged += new System.EventHandler(this._tbPassword_TextChanged);
            this._tbPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _cbNodeName
            // 
            resources.ApplyResources(this._cbNodeName, "_cbNodeName");
            this._cbNodeName.Name = "_cbNodeName";
            this._cbNodeName.UseVisualStyleBackColor = true;
            this._cbNodeName.CheckedChanged += new System.EventHandler(this._cbNodeName_CheckedChanged);
            // 
            // _cbNetworkLocationType
            // 
            resources.ApplyResources(this._cbNetworkLocationType, "_cbNetworkLocationType");
            this._cbNetworkLocationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbNetworkLocationType.FormattingEnabled = true;
            this._cbNetworkLocationType.Name = "_cbNetworkLocationType";
            this._cbNetworkLocationType.SelectedIndexChanged += new System.EventHandler(this._cbNetworkLocationType_SelectedIndexChanged);
            // 
            // _chkNetworkLocation
            // 
            resources.ApplyResources(this._chkNetworkLocation, "_chkNetworkLocation");
            this._chkNetworkLocation.Name = "_chkNetworkLocation";
            this._chkNetworkLocation.UseVisualStyleBackColor = true;
            this._chkNetworkLocation.CheckedChanged += new System.EventHandler(this._chkNetworkLocation_CheckedChanged);
            // 
            // _tbUserName
            // 
            resources.ApplyResources(this._tbUserName, "_tbUserName");
            this._tbUserName.Name = "_tbUserName";
            this._tbUserName.TextChanged += new System.EventHandler(this._tbUserName_TextChanged);
            this._tbUserName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _tbNetworkLocation
            // 
            resources.ApplyResources(this._tbNetworkLocation, "_tbNetworkLocation");
            this._tbNetworkLocation.Name = "_tbNetworkLocation";
            this._tbNetworkLocation.TextChanged += new System.EventHandler(this._tbNetworkLocation_TextChanged);
            this._tbNetworkLocation.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _cbTargetVersion
            // 
            resources.ApplyResources(this._cbTargetVersion, "_cbTargetVersion");
            this._cbTargetVersion.Name = "_cbTargetVersion";
            this._cbTargetVersion.UseVisualStyleBackColor = true;
            this._cbTargetVersion.CheckedChanged += new System.EventHandler(this._cbTargetVersion_CheckedChanged);
            // 
            // _tbTargetType
            // 
            resources.ApplyResources(this._tbTargetType, "_tbTargetType");
            this._tbTargetType.Name = "_tbTargetType";
            this._toolTip.SetToolTip(this._tbTargetType, resources.GetString("_tbTargetType.ToolTip"));
            this._tbTargetType.TextChanged += new System.EventHandler(this._tbTargetType_TextChanged);
            this._tbTargetType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _tbNodeName
            // 
            resources.ApplyResources(this._tbNodeName, "_tbNodeName");
            this._tbNodeName.Name = "_tbNodeName";
            this._toolTip.SetToolTip(this._tbNodeName, resources.GetString("_tbNodeName.ToolTip"));
            this._tbNodeName.TextChanged += new System.EventHandler(this._tbNodeName_TextChanged);
            this._tbNodeName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _groupCommAddress
            // 
            resources.ApplyResources(this._groupCommAddress, "_groupCommAddress");
            this._groupCommAddress.Controls.Add(this._lblCommHint);
            this._groupCommAddress.Controls.Add(this._rbManual);
            this._groupCommAddress.Controls.Add(this._rbAutomatic);
            this._groupCommAddress.Controls.Add(this._panelManualConfiguration);
            this._groupCommAddress.Name = "_groupCommAddress";
            this._groupCommAddress.TabStop = false;
            // 
            // _lblCommHint
            // 
            resources.ApplyResources(this._lblCommHint, "_lblCommHint");
            this._lblCommHint.Name = "_lblCommHint";
            // 
            // _rbManual
            // 
            resources.ApplyResources(this._rbManual, "_rbManual");
            this._rbManual.Name = "_rbManual";
            this._rbManual.TabStop = true;
            this._toolTip.SetToolTip(this._rbManual, resources.GetString("_rbManual.ToolTip"));
            this._rbManual.UseVisualStyleBackColor = true;
            this._rbManual.CheckedChanged += new System.EventHandler(this._rbManualChanged);
            // 
            // _panelManualConfiguration
            // 
            resources.ApplyResources(this._panelManualConfiguration, "_panelManualConfiguration");
            this._panelManualConfiguration.Controls.Add(this._rbAutomaticCommAddr);
            this._panelManualConfiguration.Controls.Add(this._rbFixCommAddr);
            this._panelManualConfiguration.Controls.Add(this._lbSearchType);
            this._panelManualConfiguration.Controls.Add(this._cbSearchType);
            this._panelManualConfiguration.Controls.Add(this._tbNetworkLocation);
            this._panelManualConfiguration.Controls.Add(this._cbNetworkLocationType);
            this._panelManualConfiguration.Controls.Add(this._llFromProject);
            this._panelManualConfiguration.Controls.Add(this._tbNodeName);
            this._panelManualConfiguration.Controls.Add(this._chkNetworkLocation);
            this._panelManualConfiguration.Controls.Add(this._tbAddress);
            this._panelManualConfiguration.Controls.Add(this._cbTargetVersion);
            this._panelManualConfiguration.Controls.Add(this._tbTargetType);
            this._panelManualConfiguration.Controls.Add(this._tbTargetVersion);
            this._panelManualConfiguration.Controls.Add(this._tbTargetId);
            this._panelManualConfiguration.Controls.Add(this._rbNetworkScanCommAddr);
            this._panelManualConfiguration.Controls.Add(this._cbNodeName);
            this._panelManualConfiguration.Controls.Add(this._cbTargetType);
            this._panelManualConfiguration.Controls.Add(this._cbTargetId);
            this._panelManualConfiguration.Name = "_panelManualConfiguration";
            // 
            // _rbAutomaticCommAddr
            // 
            resources.ApplyResources(this._rbAutomaticCommAddr, "_rbAutomaticCommAddr");
            this._rbAutomaticCommAddr.Name = "_rbAutomaticCommAddr";
            this._rbAutomaticCommAddr.TabStop = true;
            this._rbAutomaticCommAddr.UseVisualStyleBackColor = true;
            this._rbAutomaticCommAddr.CheckedChanged += new System.EventHandler(this._rbAutomaticCommAddrChanged);
            // 
            // _rbFixCommAddr
            // 
            resources.ApplyResources(this._rbFixCommAddr, "_rbFixCommAddr");
            this._rbFixCommAddr.Name = "_rbFixCommAddr";
            this._rbFixCommAddr.TabStop = true;
            this._rbFixCommAddr.UseVisualStyleBackColor = true;
            this._rbFixCommAddr.CheckedChanged += new System.EventHandler(this._rbFixCommAddrChanged);
            // 
            // _llFromProject
            // 
            resources.ApplyResources(this._llFromProject, "_llFromProject");
            this._llFromProject.Name = "_llFromProject";
            this._llFromProject.TabStop = true;
            this._llFromProject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._llFromProject_LinkClicked);
            // 
            // _tbAddress
            // 
            resources.ApplyResources(this._tbAddress, "_tbAddress");
            this._tbAddress.Name = "_tbAddress";
            this._tbAddress.TextChanged += new System.EventHandler(this._tbAddress_TextChanged);
            this._tbAddress.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // _rbNetworkScanCommAddr
            // 
            resources.ApplyResources(this._rbNetworkScanCommAddr, "_rbNetworkScanCommAddr");
            this._rbNetworkScanCommAddr.Name = "_rbNetworkScanCommAddr";
            this._rbNetworkScanCommAddr.TabStop = true;
            this._rbNetworkScanCommAddr.UseVisualStyleBackColor = true;
            this._rbNetworkScanCommAddr.CheckedChanged += new System.EventHandler(this._rbNetworkScanCommAddrChanged);
            // 
            // _cbTargetType
            // 
            resources.ApplyResources(this._cbTargetType, "_cbTargetType");
            this._cbTargetType.Name = "_cbTargetType";
            this._cbTargetType.UseVisualStyleBackColor = true;
            this._cbTargetType.CheckedChanged += new System.EventHandler(this._cbTargetType_CheckedChanged);
            // 
            // _cbTargetId
            // 
            resources.ApplyResources(this._cbTargetId, "_cbTargetId");
            this._cbTargetId.Name = "_cbTargetId";
            this._cbTargetId.UseVisualStyleBackColor = true;
            this._cbTargetId.CheckedChanged += new System.EventHandler(this._cbTargetId_CheckedChanged);
            // 
            // _splitterComm
            // 
            resources.ApplyResources(this._splitterComm, "_splitterComm");
            this._splitterComm.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this._splitterComm.Name = "_splitterComm";
            // 
            // _splitterComm.Panel1
            // 
            this._splitterComm.Panel1.Controls.Add(this._groupCommAddress);
            // 
            // _splitterComm.Panel2
            // 
            this._splitterComm.Panel2.Controls.Add(this.groupBox2);
            this._splitterComm.Panel2.Controls.Add(this.groupBox1);
            this._splitterComm.Panel2.Controls.Add(this._lblSymMonitoringType);
            this._splitterComm.Panel2.Controls.Add(this._cbMonitoringType);
            this._splitterComm.Panel2.Controls.Add(this._pnExpert);
            this._splitterComm.Panel2.Controls.Add(this._cbExpertSettings);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this._cbUpdateWhileInStop);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this._tbUpdateRate);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // _cbUpdateWhileInStop
            // 
            resources.ApplyResources(this._cbUpdateWhileInStop, "_cbUpdateWhileInStop");
            this._cbUpdateWhileInStop.Name = "_cbUpdateWhileInStop";
            this._cbUpdateWhileInStop.UseVisualStyleBackColor = true;
            this._cbUpdateWhileInStop.CheckedChanged += new System.EventHandler(this._cbUpdateWhileInStop_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _tbUpdateRate
            // 
            resources.ApplyResources(this._tbUpdateRate, "_tbUpdateRate");
            this._tbUpdateRate.Name = "_tbUpdateRate";
            this._tbUpdateRate.TextChanged += new System.EventHandler(this._tbUpdateRate_TextChanged);
            this._tbUpdateRate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this._pnLoginCredentials);
            this.groupBox1.Controls.Add(this._cbLoginType);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _pnLoginCredentials
            // 
            resources.ApplyResources(this._pnLoginCredentials, "_pnLoginCredentials");
            this._pnLoginCredentials.Controls.Add(this._tbPassword);
            this._pnLoginCredentials.Controls.Add(this.label5);
            this._pnLoginCredentials.Controls.Add(this._tbUserName);
            this._pnLoginCredentials.Controls.Add(this.label6);
            this._pnLoginCredentials.Name = "_pnLoginCredentials";
            // 
            // _cbLoginType
            // 
            resources.ApplyResources(this._cbLoginType, "_cbLoginType");
            this._cbLoginType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbLoginType.FormattingEnabled = true;
            this._cbLoginType.Name = "_cbLoginType";
            this._cbLoginType.SelectedIndexChanged += new System.EventHandler(this._cbLoginType_SelectedIndexChanged);
            // 
            // _lblSymMonitoringType
            // 
            resources.ApplyResources(this._lblSymMonitoringType, "_lblSymMonitoringType");
            this._lblSymMonitoringType.Name = "_lblSymMonitoringType";
            // 
            // _cbMonitoringType
            // 
            resources.ApplyResources(this._cbMonitoringType, "_cbMonitoringType");
            this._cbMonitoringType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbMonitoringType.Name = "_cbMonitoringType";
            this._cbMonitoringType.SelectedIndexChanged += new System.EventHandler(this._cbMonitoringType_SelectedIndexChanged);
            // 
            // _pnExpert
            // 
            resources.ApplyResources(this._pnExpert, "_pnExpert");
            this._pnExpert.Controls.Add(this._tbMonitoringBuffer);
            this._pnExpert.Controls.Add(this.label3);
            this._pnExpert.Controls.Add(this._tbDefaultCommBuffer);
            this._pnExpert.Controls.Add(this.label2);
            this._pnExpert.Name = "_pnExpert";
            // 
            // _tbMonitoringBuffer
            // 
            resources.ApplyResources(this._tbMonitoringBuffer, "_tbMonitoringBuffer");
            this._tbMonitoringBuffer.Name = "_tbMonitoringBuffer";
            this._tbMonitoringBuffer.TextChanged += new System.EventHandler(this._tbMonitoringBuffer_TextChanged);
            this._tbMonitoringBuffer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _tbDefaultCommBuffer
            // 
            resources.ApplyResources(this._tbDefaultCommBuffer, "_tbDefaultCommBuffer");
            this._tbDefaultCommBuffer.Name = "_tbDefaultCommBuffer";
            this._tbDefaultCommBuffer.TextChanged += new System.EventHandler(this._tbDefaultCommBuffer_TextChanged);
            this._tbDefaultCommBuffer.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnChangingKeyPress);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _cbExpertSettings
            // 
            resources.ApplyResources(this._cbExpertSettings, "_cbExpertSettings");
            this._cbExpertSettings.Name = "_cbExpertSettings";
            this._cbExpertSettings.CheckedChanged += new System.EventHandler(this._cbExpertSettings_CheckedChanged);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // StandardPLCDataSourceCommunicationEditor
            // 
            this.Controls.Add(this._splitterComm);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(590, 572);
            this.Name = "StandardPLCDataSourceCommunicationEditor";
            this._groupCommAddress.ResumeLayout(false);
            this._groupCommAddress.PerformLayout();
            this._panelManualConfiguration.ResumeLayout(false);
            this._panelManualConfiguration.PerformLayout();
            this._splitterComm.Panel1.ResumeLayout(false);
            this._splitterComm.Panel2.ResumeLayout(false);
            this._splitterComm.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this._splitterComm).EndInit();
            this._splitterComm.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._pnLoginCredentials.ResumeLayout(false);
            this._pnLoginCredentials.PerformLayout();
            this._pnExpert.ResumeLayout(false);
            this._pnExpert.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
