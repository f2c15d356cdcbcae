/*
 * Handles the dialog for creating or editing one DeviceNet I/O connection. SetForm loads either a
 * separate copy of an existing connection, with its type fixed, or a new connection whose offered
 * types come from the device's EDS data minus those that configured connections rule out; GetForm
 * returns the edited DeviceNetConnection. UpdateControls rebuilds the type list, the output (OT)
 * and input (TO) entry combos and the per-type enable states, and each filled entry combo ends
 * with a user-defined entry whose hex path can be typed in. Control handlers write each change
 * straight into _CurrentConnection and report problems through the error provider, and _bUpdate
 * tells them when a change comes from UpdateControls instead of the user. The static helpers let
 * callers work out the remaining connection types and their count without opening the dialog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorCIP.Ctrl;
using PELTELOR.ElreVia.DeviceEditorCIP;

namespace PELTELOR.ElreVia.DeviceEditorCIP.DeviceNet
{
    public partial class DeviceNetConnectionForm : Form
    {
        #region Members

        /// <summary>
        /// Bit mask of the connection types offered in the type combo; UpdateControls adds one item
        /// per set flag. SetForm always replaces this start value, either with the edited item's
        /// own type or with GetAvailableConnectionTypes for a new connection.
        /// </summary>
        DeviceNetConnection.ConnectionType _eAvailableConnectionTypes = DeviceNetConnection.ConnectionType.POLLED | DeviceNetConnection.ConnectionType.STROBED | DeviceNetConnection.ConnectionType.COS | DeviceNetConnection.ConnectionType.CYCLIC;

        /// <summary>
        /// Working connection that every handler writes into; GetForm hands this same object back
        /// to the caller.
        /// </summary>
        DeviceNetConnection _CurrentConnection;

        /// <summary>
        /// Connections already in the configuration, as passed to SetForm.
        /// </summary>
        List<DeviceNetConnection> _ConfiguredConnections;

        /// <summary>
        /// Editor whose device supplies the EDS data and the generic-device flag used throughout.
        /// </summary>
        CIPTargetEditorBase _editor;

        /// <summary>
        /// COS/cyclic settings kept apart from _CurrentConnection so that the acknowledged flag and
        /// timeout survive the Clone done on each type change; the advanced dialog reads and
        /// replaces them.
        /// </summary>
        DeviceNetConnection.COSCyclicSettings _CosCyclicSettings;

        /// <summary>
        /// Created once with the form and reused on every Advanced click, with its SetForm
        /// refreshing its inputs each time.
        /// </summary>
        AdvancedSettingsDialog _AdvancedDialog = new AdvancedSettingsDialog();

        /// <summary>
        /// User-defined output entry, always the last item of the OT combo whenever that combo is
        /// filled; it lives as long as the form, and SetForm copies an existing user-defined output
        /// into it.
        /// </summary>
        DeviceNetIOEntry _OTUserPath;

        /// <summary>
        /// Input counterpart of _OTUserPath, used as the last item of the TO combo.
        /// </summary>
        DeviceNetIOEntry _TOUserPath;

        /// <summary>
        /// Scanner cycle time from SetForm, in units a thousandth of the RPI's, since the RPI is
        /// multiplied by 1000 before being compared with it. Zero turns off both the default RPI
        /// and the multiple-of-cycle-time warning.
        /// </summary>
        long _lCycleTime;

        /// <summary>
        /// True when SetForm received an existing connection; it fixes the type and stops the type
        /// and entry handlers from reloading EDS defaults.
        /// </summary>
        bool _bEditMode;

        /// <summary>
        /// Set for the whole run of UpdateControls so that handlers fired by its programmatic
        /// changes can tell them from user input. The type handler ignores such changes entirely,
        /// which stops it from re-entering UpdateControls while the type list is rebuilt.
        /// </summary>
        bool _bUpdate;

        #endregion

        #region Public Methods

        public DeviceNetConnectionForm()
        {
            // Must run first, because every control used below and by SetForm is created here.
            InitializeComponent();

            _OTUserPath = new DeviceNetIOEntry();
            // Marked user-defined so the entry handlers treat it as the editable path entry when
            // it sits last in the combo.
            _OTUserPath.IsUserDefinedIoEntry = true;

            _TOUserPath = new DeviceNetIOEntry();
            _TOUserPath.IsUserDefinedIoEntry = true;

            errorProvider.SetAssociatedControl(_btnOk);
        }


        public void SetForm(DeviceNetConnection item, CIPTargetEditorBase editor, List<DeviceNetConnection> connectionsInConfig, long lCycleTime)
        {
            // Clears messages left from an earlier use of the same form instance.
            errorProvider.Clear();
            _editor = editor;
            _ConfiguredConnections = connectionsInConfig;
            _lCycleTime = lCycleTime;

            if (item != null)
            {
                _bEditMode = true;
                _CosCyclicSettings = item.CoSCyclicSettings;

                // Edits go to a separate DeviceNetConnection filled by Clone, not to the object
                // passed in; the caller picks up the result through GetForm.
                _CurrentConnection = new DeviceNetConnection();
                _CurrentConnection.Clone(item);
                // In edit mode the combo offers only the connection's own type, and the combo is
                // made read-only below.
                _eAvailableConnectionTypes = _CurrentConnection.Type;

                // Copies an existing user-defined output into the reusable entry so that the last
                // OT combo item carries its path and size.
                if (_CurrentConnection.OutputObject != null && _CurrentConnection.OutputObject.IsUserDefinedIoEntry)
                {
                    _OTUserPath.Clone(_CurrentConnection.OutputObject);
                }

                if (_CurrentConnection.InputObject != null && _CurrentConnection.InputObject.IsUserDefinedIoEntry)
                {
                    _TOUserPath.Clone(_CurrentConnection.InputObject);
                }

                this.Text = PELTELOR.ElreVia.DeviceEditorCIP.Strings.EditConnection;
                _cmbConnectionType.ReadOnly = true;
            }
            else
            {
                _CurrentConnection = new DeviceNetConnection();
                // Defaults for a new connection are acknowledged, timeout 16 and inhibit time 1.
                // They are kept in _CosCyclicSettings so later type changes can reuse them.
                _CosCyclicSettings.bAcknowledgedConnection = true;
                _CosCyclicSettings.usTimeout = 16;
                _CosCyclicSettings.usInhibitTime = 1;
                _CurrentConnection.CoSCyclicSettings = _CosCyclicSettings;

                _eAvailableConnectionTypes = GetAvailableConnectionTypes(editor, connectionsInConfig);

                // Fresh empty paths keep a new connection from starting with text left by an
                // earlier SetForm call on this form.
                _OTUserPath.ConnectionPath = new EPath();
                _TOUserPath.ConnectionPath = new EPath();

                this.Text = PELTELOR.ElreVia.DeviceEditorCIP.Strings.NewConnection;
                _cmbConnectionType.ReadOnly = false;
                _bEditMode = false;
            }

            // Fills the type combo before a selection is made. UpdateControls reads
            // _CurrentConnection.Type, which here is either the edited type or whatever a new
            // DeviceNetConnection starts with.
            UpdateControls();
            // Requires at least one offered type, because on an empty list WinForms throws
            // ArgumentOutOfRangeException. In new mode this fires the type handler, which loads
            // the EDS default for the first listed type (order CYCLIC, COS, POLLED, STROBED) and
            // rebuilds the controls; in edit mode the handler does nothing.
            _cmbConnectionType.SelectedIndex = 0;

            if (_bEditMode)
            {
                _numRPI.Select();

                // Maps the stored watchdog action to a combo index. The order 0 to 2 must match
                // _cmbTimeoutAction_SelectedIndexChanged and the item order of the combo's
                // resources.
                if (_CurrentConnection.eTimeoutAction == DeviceNetConnection.WatchdogTimeoutAction.TRANSITION_TO_TIMEOUT)
                {
                    _cmbTimeoutAction.SelectedIndex = 0;
                }
                else if (_CurrentConnection.eTimeoutAction == DeviceNetConnection.WatchdogTimeoutAction.AUTO_RESET)
                {
                    _cmbTimeoutAction.SelectedIndex = 1;
                }
                else if (_CurrentConnection.eTimeoutAction == DeviceNetConnection.WatchdogTimeoutAction.AUTO_DELETE)
                {
                    _cmbTimeoutAction.SelectedIndex = 2;
                }

                // Setting the control fires _numRPI_ValueChanged, which checks the value and
                // writes it back to uiRPI. Values outside 1 to 4294967 make NumericUpDown throw
                // ArgumentOutOfRangeException.
                _numRPI.Value = _CurrentConnection.uiRPI;
                _ckOutputBit.Checked = _CurrentConnection.bUseOutputBit;

                if (_CurrentConnection.OutputObject != null)
                {
                    // Fires _numOTSize_ValueChanged, which stores the same size back into
                    // OutputObject.
                    _numOTSize.Value = _CurrentConnection.OutputObject.uiSize;
                }

                if (_CurrentConnection.InputObject != null)
                {
                    _numTOSize.Value = _CurrentConnection.InputObject.uiSize;
                }
            }
            else
            {
                // Preselects the EDS default connection types in list order. Each one found in the
                // combo replaces the previous selection, so the last match wins, and each
                // selection goes through the type handler.
                if (_editor.device.EDSFile.IOInfo != null
                    && _editor.device.EDSFile.IOInfo.aDefaultConnections != null
                    && _editor.device.EDSFile.IOInfo.aDefaultConnections.Count > 0)
                {
                    foreach (DeviceNetConnection connection in _editor.device.EDSFile.IOInfo.aDefaultConnections)
                    {
                        string availableType = GetConnectionTypeString(connection.Type);

                        if (_cmbConnectionType.Items.Contains(availableType))
                        {
                            _cmbConnectionType.SelectedItem = availableType;
                        }
                    }
                }

                _cmbTimeoutAction.SelectedIndex = 0;

                // The default RPI is twice the cycle time after integer division by 1000, so
                // lCycleTime 2500 gives (2500/1000)*2 = 4.
                if (lCycleTime != 0)
                {
                    _numRPI.Value = ((lCycleTime / 1000) * 2);
                }
            }
        }

        /// <summary>
        /// Static so that callers can check before opening the dialog. It starts from the
        /// EDS-supported types, or all four for a generic device; then, for each configured
        /// connection, it removes that connection's own type and keeps only the types in its
        /// compatibility field. For example, supported POLLED|COS|STROBED with one POLLED
        /// connection whose compatibility field is COS|STROBED gives COS|STROBED. An empty list
        /// leaves the start set unchanged.
        /// </summary>
        public static DeviceNetConnection.ConnectionType GetAvailableConnectionTypes(CIPTargetEditorBase editor, List<DeviceNetConnection> connectionsInConfig)
        {
            DeviceNetConnection.ConnectionType eAvailableConnectionTypes;

            if (!editor.device.IsGenericDevice)
            {
                eAvailableConnectionTypes = editor.device.EDSFile.IOInfo.SupportedConnectionTypes;
            }
            else
            {
                eAvailableConnectionTypes = DeviceNetConnection.ConnectionType.POLLED | DeviceNetConnection.ConnectionType.STROBED | DeviceNetConnection.ConnectionType.COS | DeviceNetConnection.ConnectionType.CYCLIC;

            }
            foreach (DeviceNetConnection connection in connectionsInConfig)
            {
                eAvailableConnectionTypes &= ~connection.Type;
                eAvailableConnectionTypes &= connection.eCompatibilityField;
            }

            return eAvailableConnectionTypes;
        }

        /// <summary>
        /// Counts flags in the available mask. Each pass tests the bit at POLLED's position and
        /// then shifts the mask right by one, so every set flag at or above that position is
        /// counted once; if POLLED is the lowest flag, POLLED|COS gives 2.
        /// </summary>
        public static uint GetNumberOfAvailableConnections(CIPTargetEditorBase editor, List<DeviceNetConnection> connectionsInConfig)
        {
            DeviceNetConnection.ConnectionType eAvailableConnectionTypes = GetAvailableConnectionTypes(editor, connectionsInConfig);

            if (eAvailableConnectionTypes == 0)
            {
                return 0;
            }

            uint uiResult = 0;

            while (eAvailableConnectionTypes != 0)
            {
                if ((eAvailableConnectionTypes & DeviceNetConnection.ConnectionType.POLLED) != 0)
                {
                    uiResult++;
                }

                eAvailableConnectionTypes = (DeviceNetConnection.ConnectionType)((int)eAvailableConnectionTypes >> 1);
            }

            return uiResult;
        }

        /// <summary>
        /// Returns the working object itself, not a copy; read it after the dialog closes with OK.
        /// </summary>
        public DeviceNetConnection GetForm()
        {
            return _CurrentConnection;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps a single type flag to the localized text used both as the combo item and, in the
        /// type handler, to recognize the chosen type. Combined or unknown values give an empty
        /// string.
        /// </summary>
        private static string GetConnectionTypeString(DeviceNetConnection.ConnectionType eType)
        {
            switch (eType)
            {
                case DeviceNetConnection.ConnectionType.CYCLIC:
                    {
                        return PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypeCyclic;
                    }
                case DeviceNetConnection.ConnectionType.COS:
                    {
                        return PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypeCOS;
                    }
                case DeviceNetConnection.ConnectionType.POLLED:
                    {
                        return PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypePolled;
                    }
                case DeviceNetConnection.ConnectionType.STROBED:
                    {
                        return PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypeStrobed;
                    }
                case (DeviceNetConnection.ConnectionType.STROBED | DeviceNetConnection.ConnectionType.POLLED):
                    {
                        return "";
                    }
                default:
                    {
                        break;
                    }
            }

            return "";
        }

        /// <summary>
        /// Rebuilds the type combo, both entry combos and the per-type enable states from
        /// _CurrentConnection and the EDS data. The selections and checkbox changes it makes fire
        /// the other handlers, which write back into _CurrentConnection; _bUpdate tells them this
        /// is not user input.
        /// </summary>
        private void UpdateControls()
        {
            _bUpdate = true;
            CIPEDSFile file = _editor.device.EDSFile;

            // Items.Clear drops the selection, so the previous item is remembered and reselected
            // if it is still present. The type handler ignores this because _bUpdate is set.
            object oldSelectedValue = _cmbConnectionType.SelectedItem;
            _cmbConnectionType.Items.Clear();


            // The fixed order CYCLIC, COS, POLLED, STROBED decides what index 0 means in SetForm.
            if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionType.CYCLIC) != 0)
            {
                _cmbConnectionType.Items.Add(DeviceNetConnectionForm.GetConnectionTypeString(DeviceNetConnection.ConnectionType.CYCLIC));
            }

            if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionType.COS) != 0)
            {
                _cmbConnectionType.Items.Add(DeviceNetConnectionForm.GetConnectionTypeString(DeviceNetConnection.ConnectionType.COS));
            }

            if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionType.POLLED) != 0)
            {
                _cmbConnectionType.Items.Add(DeviceNetConnectionForm.GetConnectionTypeString(DeviceNetConnection.ConnectionType.POLLED));
            }

            if ((_eAvailableConnectionTypes & DeviceNetConnection.ConnectionType.STROBED) != 0)
            {
                _cmbConnectionType.Items.Add(DeviceNetConnectionForm.GetConnectionTypeString(DeviceNetConnection.ConnectionType.STROBED));
            }

            if (oldSelectedValue != null)
                _cmbConnectionType.SelectedItem = oldSelectedValue;

            // Generate OT connection entry
            _cmbOTConnectionEntry.Items.Clear();

            // Info needs EDS device data, so it is off for generic devices, which also get no EDS
            // entries below and only the user-defined entry.
            _btnInfo.Enabled = !_editor.device.IsGenericDevice;
            List<DeviceNetIOEntry> outputObjects;

            if (_editor.device.IsGenericDevice)
            {
                outputObjects = new List<DeviceNetIOEntry>();
            }
            else
            {
                outputObjects = file.IOInfo.GetOutputsByCompatibilityMask(_CurrentConnection.Type);
            }

            // STROBED connections get no output entry. The OT combo stays empty and the output is
            // handled by the output bit, which is set further down.
            if (_CurrentConnection.Type != DeviceNetConnection.ConnectionType.STROBED)
            {

                if (outputObjects.Count > 0)
                {
                    foreach (DeviceNetIOEntry output in outputObjects)
                    {
                        _cmbOTConnectionEntry.Items.Add(output);
                    }

                    // The user-defined entry is always appended last, and the entry handler makes
                    // the path editable only for a user-defined entry at the last index.
                    _cmbOTConnectionEntry.Items.Add(_OTUserPath);

                    // Try to set selected item (if possible, select the configured IO entry object else the default object)
                    if (_CurrentConnection.OutputObject != null && _cmbOTConnectionEntry.Items.Contains(_CurrentConnection.OutputObject))
                    {
                        // The connection's own output is in the list, so its enable state,
                        // selection and size are restored. Checking first means that any editable
                        // path text set by the selection handler gets validated.
                        _ckOTEnable.Checked = _CurrentConnection.bOutputEnabled;
                        _cmbOTConnectionEntry.SelectedItem = _CurrentConnection.OutputObject;
                        _numOTSize.Value = _CurrentConnection.OutputObject.uiSize;
                    }
                    else
                    {
                        // Unchecking also clears bOutputEnabled through _ckOTEnable_CheckedChanged
                        // when the box was checked.
                        _ckOTEnable.Checked = false;

                        if (_bEditMode)
                        {
                            // In edit mode the fallback is the output of the EDS default
                            // connection for this type. Selecting it fires the entry handler,
                            // which, in edit mode during this update, keeps the connection's
                            // existing OutputObject.
                            DeviceNetConnection connection = _editor.device.EDSFile.IOInfo.GetConnectionByType(_CurrentConnection.Type);

                            if (connection.OutputObject != null)
                            {
                                _cmbOTConnectionEntry.SelectedItem = connection.OutputObject;
                            }
                            else
                            {
                                _cmbOTConnectionEntry.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            // For a new connection the first EDS entry is selected, and the entry
                            // handler clones it into OutputObject.
                            _cmbOTConnectionEntry.SelectedIndex = 0;
                        }
                    }
                }
                else
                {
                    // With no EDS outputs, only the user-defined entry is listed.
                    if (_editor.device.IsGenericDevice)
                    {
                        // A generic device with an enabled output shows that output through the
                        // user-defined entry.
                        if (_CurrentConnection.bOutputEnabled && _CurrentConnection.OutputObject != null)
                        {
                            _ckOTEnable.Checked = true;
                            _cmbOTConnectionEntry.Items.Add(_OTUserPath);
                            // Any exception from the selection or from the handlers it fires is
                            // swallowed, leaving the combo as it stands.
                            try
                            {
                                _cmbOTConnectionEntry.SelectedItem = _CurrentConnection.OutputObject;
                            }
                            catch { }
                        }
                        else
                        {
                            _ckOTEnable.Checked = false;
                            _cmbOTConnectionEntry.Items.Add(_OTUserPath);
                            _cmbOTConnectionEntry.SelectedIndex = 0;
                            _tbOTUserPath.Text = "";
                        }
                    }
                    else
                    {
                        _ckOTEnable.Checked = false;
                        _cmbOTConnectionEntry.Items.Add(_OTUserPath);
                        _cmbOTConnectionEntry.SelectedIndex = 0;
                        _tbOTUserPath.Text = "";
                    }
                }
            }
            else
            {
                // The combo was cleared above and nothing is selectable, so the path text is
                // blanked directly.
                _cmbOTConnectionEntry.SelectedIndex = -1;
                _tbOTUserPath.Text = "";
            }

            // Generate TO connection entry
            List<DeviceNetIOEntry> inputObjects;

            // The input list is built the same way as the outputs, but for every type, STROBED
            // included.
            if (_editor.device.IsGenericDevice)
            {
                inputObjects = new List<DeviceNetIOEntry>();
            }
            else
            {
                inputObjects = file.IOInfo.GetInputsByCompatibilityMask(_CurrentConnection.Type);
            }

            _cmbTOConnectionEntry.Items.Clear();
            if (inputObjects.Count > 0)
            {
                foreach (DeviceNetIOEntry input in inputObjects)
                {
                    _cmbTOConnectionEntry.Items.Add(input);
                }

                _cmbTOConnectionEntry.Items.Add(_TOUserPath);

                // Follows the same restore-or-fallback rule as the output. Unchecking clears
                // bInputEnabled through _ckTOEnable_CheckedChanged.
                if (_CurrentConnection.InputObject != null && _cmbTOConnectionEntry.Items.Contains(_CurrentConnection.InputObject))
                {
                    _ckTOEnable.Checked = _CurrentConnection.bInputEnabled;
                    _cmbTOConnectionEntry.SelectedItem = _CurrentConnection.InputObject;
                    _numTOSize.Value = _CurrentConnection.InputObject.uiSize;
                }
                else
                {
                    _ckTOEnable.Checked = false;
                    if (_bEditMode)
                    {
                        DeviceNetConnection connection = _editor.device.EDSFile.IOInfo.GetConnectionByType(_CurrentConnection.Type);

                        if (connection.InputObject != null)
                        {
                            _cmbTOConnectionEntry.SelectedItem = connection.InputObject;
                        }
                        else
                        {
                            _cmbTOConnectionEntry.SelectedIndex = 0;
                        }
                    }
                    else
                    {
                        _cmbTOConnectionEntry.SelectedIndex = 0;
                    }
                }
            }
            else
            {
                if (_editor.device.IsGenericDevice)
                {
                    if (_CurrentConnection.InputObject != null && _CurrentConnection.bInputEnabled)
                    {
                        _ckTOEnable.Checked = true;
                        _cmbTOConnectionEntry.Items.Add(_TOUserPath);
                        try
                        {
                            _cmbTOConnectionEntry.SelectedItem = _CurrentConnection.InputObject;
                        }
                        catch { }
                    }
                    else
                    {
                        _ckTOEnable.Checked = false;
                        _cmbTOConnectionEntry.Items.Add(_TOUserPath);
                        _cmbTOConnectionEntry.SelectedIndex = 0;
                        _tbTOUserPath.Text = "";
                    }
                }
                else
                {
                    _ckTOEnable.Checked = false;
                    _cmbTOConnectionEntry.Items.Add(_TOUserPath);
                    _cmbTOConnectionEntry.SelectedIndex = 0;
                    _tbTOUserPath.Text = "";
                }
            }

            // Sets per-type enable states. CYCLIC and COS allow the output and the Advanced
            // dialog, and POLLED allows the output only; for these, clearing the output bit also
            // writes false to bUseOutputBit through its handler. Any other type value leaves these
            // controls unchanged.
            if (_CurrentConnection.Type == DeviceNetConnection.ConnectionType.CYCLIC || _CurrentConnection.Type == DeviceNetConnection.ConnectionType.COS)
            {
                _ckOTEnable.Enabled = true;
                _ckOutputBit.Enabled = false;
                _ckOutputBit.Checked = false;
                _btnAdvanced.Enabled = true;

            }
            else if (_CurrentConnection.Type == DeviceNetConnection.ConnectionType.POLLED)
            {
                _ckOTEnable.Enabled = true;
                _ckOutputBit.Enabled = false;
                _ckOutputBit.Checked = false;
                _btnAdvanced.Enabled = false;

            }
            else if (_CurrentConnection.Type == DeviceNetConnection.ConnectionType.STROBED)
            {
                // For STROBED, the output size becomes 0 and its handler writes 0 into any
                // OutputObject; the output checkbox is turned off and locked, and the output bit
                // is restored from the connection.
                _numOTSize.Value = 0;
                _ckOTEnable.Checked = false;
                _ckOTEnable.Enabled = false;
                _ckOutputBit.Enabled = true;
                _ckOutputBit.Checked = _CurrentConnection.bUseOutputBit;
                _btnAdvanced.Enabled = false;
            }
            _bUpdate = false;
        }
        #endregion

        #region Callbacks Method

        /// <summary>
        /// Called by the control and directly, with null arguments, by the type handler. It sets an
        /// error when the RPI is below the inhibit time and a warning when RPI*1000 is not a
        /// multiple of the cycle time. For example, cycle time 5000 with RPI 7 gives 7000 % 5000 =
        /// 2000, a warning naming 5, while RPI 10 gives 0 and clears it.
        /// </summary>
        private void _numRPI_ValueChanged(object sender, EventArgs e)
        {
            if(_numRPI.Value < _CurrentConnection.CoSCyclicSettings.usInhibitTime)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Strings.RPIError,_CurrentConnection.CoSCyclicSettings.usInhibitTime);

                errorProvider.SetError(_numRPI, sb.ToString());
            }
            else
            {
                errorProvider.SetError(_numRPI, "");
            }
            
            if(_numRPI.Value != 0 && _lCycleTime != 0 && ((_numRPI.Value * 1000) % _lCycleTime) != 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat(Strings.RPINotMultipleOfCycleTime, _lCycleTime/1000);

                errorProvider.SetWarning(_numRPI, sb.ToString());
            }
            else
            {
                errorProvider.SetWarning(_numRPI, "");
            }
            // The value is stored even when an error or warning was set above.
            _CurrentConnection.uiRPI = (uint)_numRPI.Value;
        }

        /// <summary>
        /// The index order must match SetForm's mapping and the combo's resource items; -1 or any
        /// other index leaves eTimeoutAction unchanged. The type handler calls this directly to
        /// reapply the shown action after Clone.
        /// </summary>
        private void _cmbTimeoutAction_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (_cmbTimeoutAction.SelectedIndex)
            {
                case 0:
                    {
                        _CurrentConnection.eTimeoutAction = DeviceNetConnection.WatchdogTimeoutAction.TRANSITION_TO_TIMEOUT;
                        break;
                    }
                case 1:
                    {
                        _CurrentConnection.eTimeoutAction = DeviceNetConnection.WatchdogTimeoutAction.AUTO_RESET;
                        break;
                    }
                case 2:
                    {
                        _CurrentConnection.eTimeoutAction = DeviceNetConnection.WatchdogTimeoutAction.AUTO_DELETE;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Runs only for a user choice on a new connection and does nothing during UpdateControls
        /// or in edit mode. The chosen text is matched against the localized type names. The
        /// working connection is then overwritten by Clone, either from the EDS default connection
        /// of that type or, for a generic device, from a blank one carrying only the type.
        /// </summary>
        private void _cmbConnectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_bUpdate && !_bEditMode)
            {
                if (!String.IsNullOrEmpty(_cmbConnectionType.Text))
                {
                    if (_cmbConnectionType.Text.Equals(PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypeCyclic))
                    {
                        DeviceNetConnection connection;
                        if (_editor.device.IsGenericDevice)
                        {
                            connection = new DeviceNetConnection();
                            connection.Type = DeviceNetConnection.ConnectionType.CYCLIC;
                        }
                        else
                        {
                            connection = _editor.device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionType.CYCLIC);
                        }

                        _CurrentConnection.Clone(connection);
                        // Cyclic keeps the acknowledged flag and timeout from _CosCyclicSettings
                        // but sets inhibit time 0 on the connection, leaving
                        // _CosCyclicSettings.usInhibitTime as it was. With an RPI of at least 1,
                        // the RPI check against it cannot fail.
                        _CurrentConnection.CoSCyclicSettings.bAcknowledgedConnection = _CosCyclicSettings.bAcknowledgedConnection;
                        _CurrentConnection.CoSCyclicSettings.usTimeout = _CosCyclicSettings.usTimeout;
                        _CurrentConnection.CoSCyclicSettings.usInhibitTime = 0;
                    }
                    else if (_cmbConnectionType.Text.Equals(PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypeCOS))
                    {
                        DeviceNetConnection connection;
                        if (_editor.device.IsGenericDevice)
                        {
                            connection = new DeviceNetConnection();
                            connection.Type = DeviceNetConnection.ConnectionType.COS;
                        }
                        else
                        {
                            connection = _editor.device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionType.COS);
                        }

                        _CurrentConnection.Clone(connection);
                        _CurrentConnection.CoSCyclicSettings.bAcknowledgedConnection = _CosCyclicSettings.bAcknowledgedConnection;
                        _CurrentConnection.CoSCyclicSettings.usTimeout = _CosCyclicSettings.usTimeout;
                        // COS resets the inhibit time to 1 in both places, so a value set in an
                        // earlier Advanced dialog is dropped.
                        _CosCyclicSettings.usInhibitTime = 1;
                        _CurrentConnection.CoSCyclicSettings.usInhibitTime = _CosCyclicSettings.usInhibitTime;
                    }
                    else if (_cmbConnectionType.Text.Equals(PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypePolled))
                    {
                        DeviceNetConnection connection;
                        if (_editor.device.IsGenericDevice)
                        {
                            connection = new DeviceNetConnection();
                            connection.Type = DeviceNetConnection.ConnectionType.POLLED;
                        }
                        else
                        {
                            connection = _editor.device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionType.POLLED);
                        }
                        // Polled and strobed keep the EDS or blank settings as cloned, without
                        // reapplying _CosCyclicSettings.
                        _CurrentConnection.Clone(connection);
                    }
                    else if (_cmbConnectionType.Text.Equals(PELTELOR.ElreVia.DeviceEditorCIP.Strings.ConnectionTypeStrobed))
                    {
                        DeviceNetConnection connection;
                        if (_editor.device.IsGenericDevice)
                        {
                            connection = new DeviceNetConnection();
                            connection.Type = DeviceNetConnection.ConnectionType.STROBED;
                        }
                        else
                        {
                            connection = _editor.device.EDSFile.IOInfo.GetConnectionByType(DeviceNetConnection.ConnectionType.STROBED);
                        }

                        _CurrentConnection.Clone(connection);
                    }
                }
                // Clone overwrote the RPI and timeout action, so both are rewritten from the
                // controls, and the RPI is revalidated against the new inhibit time. Then the
                // entry combos are rebuilt for the new type.
                _numRPI_ValueChanged(null, null);
                _cmbTimeoutAction_SelectedIndexChanged(null, null);
                UpdateControls();
            }
        }

        /// <summary>
        /// The OT size sits in its own panel, so both panels follow the checkbox. Unchecking drops
        /// any path error because a disabled path is not validated; checking revalidates the
        /// current text.
        /// </summary>
        private void _ckOTEnable_CheckedChanged(object sender, EventArgs e)
        {
            _pnOTSettings.Enabled = _ckOTEnable.Checked;
            _pnOTSize.Enabled = _ckOTEnable.Checked;

            if (!_ckOTEnable.Checked)
            {
                _CurrentConnection.bOutputEnabled = false;
                errorProvider.SetError(_tbOTUserPath, "");
            }
            else
            {
                _CurrentConnection.bOutputEnabled = true;
                _tbOTUserPath_TextChanged(sender, e);
            }
        }

        private void _ckTOEnable_CheckedChanged(object sender, EventArgs e)
        {
            // For inputs the size control sits inside _pnTOSettings, so one panel is enough.
            _pnTOSettings.Enabled = _ckTOEnable.Checked;

            if (!_ckTOEnable.Checked)
            {
                errorProvider.SetError(_tbTOUserPath, "");
                _CurrentConnection.bInputEnabled = false;
            }
            else
            {
                _CurrentConnection.bInputEnabled = true;
                _tbTOUserPath_TextChanged(sender, e);
            }
        }

        /// <summary>
        /// Fired both by user choice and by UpdateControls. The selected entry is cloned into
        /// OutputObject unless UpdateControls is running in edit mode, so restoring an edited
        /// connection keeps its own output.
        /// </summary>
        private void _cmbOTConnectionEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_cmbOTConnectionEntry.SelectedItem != null)
            {
                DeviceNetIOEntry ioEntry = _cmbOTConnectionEntry.SelectedItem as DeviceNetIOEntry;
                if (ioEntry != null)
                {
                    if (!_bEditMode || !_bUpdate)
                    {
                        _CurrentConnection.OutputObject = new DeviceNetIOEntry();
                        _CurrentConnection.OutputObject.Clone(ioEntry);
                    }

                    if (_CurrentConnection.OutputObject != null && _CurrentConnection.OutputObject.ConnectionPath != null)
                    {
                        // Only the appended user-defined entry at the last index makes the path
                        // editable. ReadOnly is set before Text so that the TextChanged validation
                        // sees the new state.
                        if (_CurrentConnection.OutputObject.IsUserDefinedIoEntry && (_cmbOTConnectionEntry.SelectedIndex == (_cmbOTConnectionEntry.Items.Count - 1)))
                        {

                            _tbOTUserPath.ReadOnly = false;
                        }
                        else
                        {
                            _tbOTUserPath.ReadOnly = true;
                        }

                        // Writing Text and Value fires _tbOTUserPath_TextChanged and
                        // _numOTSize_ValueChanged, which feed the same values back into
                        // OutputObject.
                        _tbOTUserPath.Text = _CurrentConnection.OutputObject.ConnectionPath.ToString();
                        _numOTSize.Value = _CurrentConnection.OutputObject.uiSize;

                    }
                    else
                    {
                        // When the entry has no path, the text box is left open for input, empty,
                        // with size 0.
                        _tbOTUserPath.ReadOnly = false;
                        _tbOTUserPath.Text = "";
                        _numOTSize.Value = 0;
                    }
                }
            }
            else
            {
                // there is a problem occurring in some WM6 based PocketPC phones
                // the boolean operator && generally gives a "type mismatch" error (the second operand will not be tested)
                // therefore turn on a boolean control flag to avoid the problem
                bool bDone = false;

                // With nothing selected this test fails too, so the text and size are cleared
                // below.
                if (_cmbOTConnectionEntry.SelectedItem != null)
                {
                    DeviceNetIOEntry item = _cmbOTConnectionEntry.SelectedItem as DeviceNetIOEntry;

                    if (item != null)
                    {
                        _tbOTUserPath.Text = item.ConnectionPath.ToString();
                        _numOTSize.Value = 0;
                        bDone = true;
                    }
                }

                if (bDone == false)
                {
                    _tbOTUserPath.Text = "";
                    _numOTSize.Value = 0;
                }
            }
        }

        /// <summary>
        /// Validates the typed path only while the output is enabled and the path is editable. The
        /// text is parsed into a fresh EPath on a copy of the selected entry. On success that copy
        /// becomes OutputObject with its path size updated; on failure an InvalidFormat error is
        /// shown and the previous OutputObject stays.
        /// </summary>
        private void _tbOTUserPath_TextChanged(object sender, EventArgs e)
        {
            if (_ckOTEnable.Checked && !_tbOTUserPath.ReadOnly)
            {
                DeviceNetIOEntry outputObject = new DeviceNetIOEntry();
                outputObject.Clone((DeviceNetIOEntry)_cmbOTConnectionEntry.SelectedItem);
                outputObject.ConnectionPath = new EPath();

                if (outputObject.ConnectionPath.SetEPath(_tbOTUserPath.Text, true))
                {
                    _CurrentConnection.OutputObject = outputObject;
                    _CurrentConnection.OutputObject.uiConnectionPathSize = (ushort)(outputObject.ConnectionPath.Length);
                    errorProvider.SetError(_tbOTUserPath, "");
                }
                else
                {
                    errorProvider.SetError(_tbOTUserPath, Strings.InvalidFormat);
                }
            }
            else
            {
                errorProvider.SetError(_tbOTUserPath, "");
            }
        }

        private void _numOTSize_ValueChanged(object sender, EventArgs e)
        {
            // The size is stored only while an output object exists; with none, the change is not
            // kept.
            if (_CurrentConnection.OutputObject != null)
            {
                _CurrentConnection.OutputObject.uiSize = (ushort)_numOTSize.Value;
            }
        }

        /// <summary>
        /// Input counterpart of _cmbOTConnectionEntry_SelectedIndexChanged, following the same
        /// clone, read-only and fill rules.
        /// </summary>
        private void _cmbTOConnectionEntry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_cmbTOConnectionEntry.SelectedItem != null)
            {
                DeviceNetIOEntry ioEntry = _cmbTOConnectionEntry.SelectedItem as DeviceNetIOEntry;
                if (ioEntry != null)
                {
                    if (!_bEditMode || !_bUpdate)
                    {
                        _CurrentConnection.InputObject = new DeviceNetIOEntry();
                        _CurrentConnection.InputObject.Clone(ioEntry);
                    }

                    if (_CurrentConnection.InputObject != null && _CurrentConnection.InputObject.ConnectionPath != null)
                    {
                        if (_CurrentConnection.InputObject.IsUserDefinedIoEntry && (_cmbTOConnectionEntry.SelectedIndex == (_cmbTOConnectionEntry.Items.Count - 1)))
                        {

                            _tbTOUserPath.ReadOnly = false;
                        }
                        else
                        {
                            _tbTOUserPath.ReadOnly = true;
                        }

                        _tbTOUserPath.Text = _CurrentConnection.InputObject.ConnectionPath.ToString();
                        _numTOSize.Value = _CurrentConnection.InputObject.uiSize;
                    }
                    else
                    {
                        _tbTOUserPath.ReadOnly = false;
                        _tbTOUserPath.Text = "";
                        _numTOSize.Value = 0;
                    }
                }
            }
            else
            {
                // there is a problem occurring in some WM6 based PocketPC phones
                // the boolean operator && generally gives a "type mismatch" error (the second operand will not be tested)
                // therefore turn on a boolean control flag to avoid the problem
                bool bDone = false;

                if (_cmbTOConnectionEntry.SelectedItem != null)
                {
                    DeviceNetIOEntry item = _cmbTOConnectionEntry.SelectedItem as DeviceNetIOEntry;

                    if (item != null)
                    {
                        _tbTOUserPath.Text = item.ConnectionPath.ToString();
                        _numTOSize.Value = item.uiSize;
                        bDone = true;
                    }
                }

                if (bDone == false)
                {
                    _tbTOUserPath.Text = "";
                    _numTOSize.Value = 0;
                }
            }
        }

        /// <summary>
        /// Input counterpart of _tbOTUserPath_TextChanged, using the TO checkbox, combo and error
        /// slot.
        /// </summary>
        private void _tbTOUserPath_TextChanged(object sender, EventArgs e)
        {
            if (_ckTOEnable.Checked && !_tbTOUserPath.ReadOnly)
            {
                DeviceNetIOEntry inputObject = new DeviceNetIOEntry();
                inputObject.Clone((DeviceNetIOEntry)_cmbTOConnectionEntry.SelectedItem);
                inputObject.ConnectionPath = new EPath();

                if (inputObject.ConnectionPath.SetEPath(_tbTOUserPath.Text, true))
                {
                    _CurrentConnection.InputObject = inputObject;
                    _CurrentConnection.InputObject.uiConnectionPathSize = (ushort)(inputObject.ConnectionPath.Length);
                    errorProvider.SetError(_tbTOUserPath, "");
                }
                else
                {
                    errorProvider.SetError(_tbTOUserPath, Strings.InvalidFormat);
                }
            }
            else
            {
                errorProvider.SetError(_tbTOUserPath, "");
            }
        }

        private void _numTOSize_ValueChanged(object sender, EventArgs e)
        {
            if (_CurrentConnection.InputObject != null)
            {
                _CurrentConnection.InputObject.uiSize = (ushort)_numTOSize.Value;
            }
        }

        /// <summary>
        /// Shared by both path boxes. Whitespace and control keys pass, which allows spaces as
        /// separators and Backspace. Other keys are uppercased and kept only if they are a digit or
        /// A to F, so 'a' becomes 'A' and 'g' is dropped by setting Handled.
        /// </summary>
        private void _HexPath_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (Char.IsWhiteSpace(e.KeyChar) || Char.IsControl(e.KeyChar))
            {
                return;
            }

            char c = Char.ToUpperInvariant(e.KeyChar);
            if (Char.IsDigit(c) || (c == 'A') || (c == 'B') || (c == 'C') || (c == 'D') || (c == 'E') || (c == 'F'))
            {
                e.KeyChar = c;
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by both path boxes. When the box is editable and has no error, the text is
        /// normalized to space-separated groups: runs of spaces collapse and single characters get
        /// a leading zero, so "A 1F  3" becomes "0A 1F 03", while longer groups stay as typed.
        /// Writing Text re-runs the TextChanged validation.
        /// </summary>
        private void _tbConnectionPath_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (!textBox.ReadOnly)
            {
                if (errorProvider.GetError(textBox) == "")
                {
                    string hexstring = textBox.Text.Trim();
                    string[] hexnums = hexstring.Split(' ');
                    hexstring = string.Empty;

                    foreach (string hexnum in hexnums)
                    {
                        if (hexnum == "")
                        {
                            continue;
                        }

                        if (hexnum.Length == 1)
                        {
                            hexstring += "0";
                        }

                        hexstring += hexnum;
                        hexstring += " ";
                    }

                    textBox.Text = hexstring.TrimEnd(' ');

                    // Checked after the new text has been written, so this error replaces whatever
                    // the TextChanged handler set.
                    if (textBox.Text.Length == 0)
                    {
                        errorProvider.SetError(textBox, Strings.NoConnectionPathSpecified);
                    }
                }
            }
        }
        private void _ckOutputBit_CheckedChanged(object sender, EventArgs e)
        {
            // Also fired by UpdateControls when it sets or clears the box.
            _CurrentConnection.bUseOutputBit = _ckOutputBit.Checked;
        }

        private void _btnAdvanced_Click(object sender, EventArgs e)
        {
            // The advanced dialog receives the RPI, the type and the kept settings. On OK its
            // result replaces both _CosCyclicSettings and the connection's settings, and the RPI
            // is rechecked against the new inhibit time; for example, inhibit 20 with RPI 10 gives
            // the error. Cancel changes nothing, and the cycle-time warning is not recomputed
            // here.
            _AdvancedDialog.SetForm(_CurrentConnection.uiRPI, _CurrentConnection.Type, _CosCyclicSettings);

            if (_AdvancedDialog.ShowDialog(this) == DialogResult.OK)
            {
                _CosCyclicSettings = _AdvancedDialog.GetForm();
                _CurrentConnection.CoSCyclicSettings = _CosCyclicSettings;

                if(_CurrentConnection.uiRPI < _CurrentConnection.CoSCyclicSettings.usInhibitTime)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat(Strings.RPIError, _CurrentConnection.CoSCyclicSettings.usInhibitTime);

                    errorProvider.SetError(_numRPI, sb.ToString());
                }
                else
                {
                    errorProvider.SetError(_numRPI, "");
                }
            }
        }

        private void _btnInfo_Click(object sender, EventArgs e)
        {
            Info dlg = new Info();
            // Casts the device to DeviceNetDevice; the button is enabled only for non-generic
            // devices. A new Info dialog is created on each click.
            dlg.SetForm((DeviceNetDevice)_editor.device);

            dlg.ShowDialog();
        }
        #endregion
    }
}
