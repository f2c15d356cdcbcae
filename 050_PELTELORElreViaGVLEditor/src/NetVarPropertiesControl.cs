/*
 * Edits the network variable settings of a global variable list on a properties page whose entries
 * write straight into the list. Reload copies the list's settings into the controls while a flag
 * keeps the change handlers quiet. Every later change of a control runs the checks, writes the
 * whole page back into a modifiable copy of the list, and stores that copy. Object access goes
 * through the IEditor given to Initialize, which must come before any other call.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.GVLEditor
{
    /// <summary>
    /// The network variables page of a global variable list's properties: whether the list sends
    /// its variables, by which protocol and task, and when.
    /// </summary>
    public class NetVarPropertiesControl : UserControl, IPropertiesEditorView
    {
        private IEditor _editor;
        /// <summary>
        /// True while Reload sets the controls, so the change events it causes do not write the
        /// values back.
        /// </summary>
        private bool _bReloadActive;

        private readonly CheckBox _cbEnabled = new CheckBox();
        private readonly TextBox _tbProtocol = new TextBox();
        private readonly TextBox _tbTask = new TextBox();
        private readonly TextBox _tbListIdentifier = new TextBox();
        private readonly CheckBox _cbPack = new CheckBox();
        private readonly CheckBox _cbChecksum = new CheckBox();
        private readonly CheckBox _cbAcknowledge = new CheckBox();
        private readonly CheckBox _cbCyclic = new CheckBox();
        private readonly TextBox _tbInterval = new TextBox();
        private readonly CheckBox _cbOnChange = new CheckBox();
        private readonly TextBox _tbMinimumGap = new TextBox();
        private readonly CheckBox _cbOnEvent = new CheckBox();
        private readonly TextBox _tbEventVariable = new TextBox();
        private readonly ErrorProvider _errorProvider = new ErrorProvider();

        public NetVarPropertiesControl()
        {
            // Rows are laid out from the top, 26 pixels apart; AddRow advances y after each one.
            int y = 8;
            AddRow(_cbEnabled, Strings.Node_NVP_Enabled, null, ref y);
            AddRow(_tbProtocol, Strings.Node_NVP_ProtocolName, null, ref y);
            AddRow(_tbTask, Strings.Node_NVP_TaskName, null, ref y);
            AddRow(_tbListIdentifier, Strings.Node_NVP_ListIdentifier, null, ref y);
            AddRow(_cbPack, Strings.Node_NVP_PackVariables, null, ref y);
            AddRow(_cbChecksum, Strings.Node_NVP_Checksum, null, ref y);
            AddRow(_cbAcknowledge, Strings.Node_NVP_Acknowledge, null, ref y);
            AddRow(_cbCyclic, Strings.Node_NVP_TransmitCyclic, _tbInterval, ref y);
            AddRow(_cbOnChange, Strings.Node_NVP_TransmitOnChange, _tbMinimumGap, ref y);
            AddRow(_cbOnEvent, Strings.Node_NVP_TransmitOnEvent, _tbEventVariable, ref y);
        }

        /// <summary>
        /// A check box carries its own label text; any other control gets a label on the left and
        /// sits at x 212. An optional value box shares the row at x 212, for example the interval
        /// box next to the cyclic check box. Every control added here raises OnChanged.
        /// </summary>
        private void AddRow(Control control, string stLabel, TextBox value, ref int y)
        {
            if (control is CheckBox)
            {
                control.Text = stLabel;
                control.SetBounds(8, y, 200, 20);
                ((CheckBox)control).CheckedChanged += OnChanged;
            }
            else
            {
                var label = new Label { Text = stLabel };
                label.SetBounds(8, y, 200, 20);
                Controls.Add(label);
                control.SetBounds(212, y, 180, 20);
                control.TextChanged += OnChanged;
            }
            Controls.Add(control);
            if (value != null)
            {
                value.SetBounds(212, y, 180, 20);
                value.TextChanged += OnChanged;
                Controls.Add(value);
            }
            y += 26;
        }

        public void Initialize(IEditor editor)
        {
            if (editor == null)
                throw new ArgumentNullException("editor");
            _editor = editor;
        }

        public Control Control
        {
            get { return this; }
        }

        public int ProjectHandle
        {
            get { return _editor.ProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _editor.ObjectGuid; }
        }

        /// <summary>
        /// The page follows the editor's object, so binding does nothing here.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
        }

        public IMetaObject GetObjectToRead()
        {
            return _editor.GetObjectToRead();
        }

        public IMetaObject GetObjectToModify()
        {
            return _editor.GetObjectToModify();
        }

        /// <summary>Each change is written through at once, so there is nothing left to save.</summary>
        public void Save(bool bCommit)
        {
        }

        public void Reload()
        {
            _bReloadActive = true;
            try
            {
                IGVLObject2 gvl = GetObjectToRead().Object as IGVLObject2;
                // Settings of another implementation are treated like none, since the as-cast to
                // NetVarProperties yields null.
                NetVarProperties properties = gvl == null ? null : gvl.NetVarProperties as NetVarProperties;
                // The enabled mark shows whether the list has settings; without them, the fields
                // show the values of a new NetVarProperties.
                _cbEnabled.Checked = properties != null;
                properties = properties ?? new NetVarProperties();
                _tbProtocol.Text = properties.ProtocolName;
                _tbTask.Text = properties.TaskName;
                _tbListIdentifier.Text = properties.ListIdentifier;
                _cbPack.Checked = properties.PackVariables;
                _cbChecksum.Checked = properties.Checksum;
                _cbAcknowledge.Checked = properties.Acknowledge;
                _cbCyclic.Checked = properties.TransmitCyclic;
                _tbInterval.Text = properties.Interval;
                _cbOnChange.Checked = properties.TransmitOnChange;
                _tbMinimumGap.Text = properties.MinimumGap;
                _cbOnEvent.Checked = properties.TransmitOnEvent;
                _tbEventVariable.Text = properties.EventVariable;
                Check();
            }
            finally
            {
                _bReloadActive = false;
            }
        }

        /// <summary>Marks the entries that the network variables cannot be built from.</summary>
        private void Check()
        {
            // Each check sets an empty message when it passes, which clears any mark left by an
            // earlier check.
            _errorProvider.SetError(_tbProtocol, _cbEnabled.Checked && _tbProtocol.Text.Trim() == string.Empty ? Strings.NoNetworkProtocolDefined : string.Empty);
            _errorProvider.SetError(_tbTask, _cbEnabled.Checked && _tbTask.Text.Trim() == string.Empty ? Strings.NoTaskDefined : string.Empty);
            ushort nId;
            // The list identifier must parse as an unsigned 16-bit number, 0 to 65535; for
            // example, 70000 or -1 is marked.
            _errorProvider.SetError(_tbListIdentifier, _cbEnabled.Checked && !ushort.TryParse(_tbListIdentifier.Text, out nId) ? Strings.IntegerConstantExpected : string.Empty);
            _errorProvider.SetError(_tbInterval, _cbCyclic.Checked && !IsTime(_tbInterval.Text) ? Strings.TimeConstantExpected : string.Empty);
            _errorProvider.SetError(_tbMinimumGap, _cbOnChange.Checked && !IsTime(_tbMinimumGap.Text) ? Strings.TimeConstantExpected : string.Empty);
        }

        private static bool IsTime(string st)
        {
            st = st.Trim().ToUpperInvariant();
            // Only the prefix is checked: T# or TIME# followed by at least one character counts as
            // a time. For example, t#100ms passes, while T# alone or 100ms does not.
            return (st.StartsWith("T#") && st.Length > 2) || (st.StartsWith("TIME#") && st.Length > 5);
        }

        /// <summary>
        /// Writes the page into the list: without the check mark the list has no network
        /// variables; with it, its properties take the page's values.
        /// </summary>
        private void OnChanged(object sender, EventArgs e)
        {
            if (_bReloadActive)
                return;
            // The check runs before the copy is taken, so the marks follow the input; marked
            // values are still written.
            Check();
            IMetaObject mo = GetObjectToModify();
            // When no writable copy is available, Reload puts the controls back to the stored
            // settings, which undoes the edit on the page.
            if (mo == null)
            {
                Reload();
                return;
            }
            bool bChanged = false;
            try
            {
                IGVLObject2 gvl = (IGVLObject2)mo.Object;
                if (!_cbEnabled.Checked)
                {
                    // Clearing the check mark drops the list's settings entirely; the other fields
                    // keep their text on the page.
                    gvl.NetVarProperties = null;
                }
                else
                {
                    // Existing settings are updated in place, otherwise the list creates new ones.
                    // Every field is written each time, not just the one that changed.
                    NetVarProperties properties = (gvl.NetVarProperties ?? gvl.CreateNetVarProperties()) as NetVarProperties;
                    properties.ProtocolName = _tbProtocol.Text.Trim();
                    properties.TaskName = _tbTask.Text.Trim();
                    properties.ListIdentifier = _tbListIdentifier.Text.Trim();
                    properties.PackVariables = _cbPack.Checked;
                    properties.Checksum = _cbChecksum.Checked;
                    properties.Acknowledge = _cbAcknowledge.Checked;
                    properties.TransmitCyclic = _cbCyclic.Checked;
                    properties.Interval = _tbInterval.Text.Trim();
                    properties.TransmitOnChange = _cbOnChange.Checked;
                    properties.MinimumGap = _tbMinimumGap.Text.Trim();
                    properties.TransmitOnEvent = _cbOnEvent.Checked;
                    properties.EventVariable = _tbEventVariable.Text.Trim();
                    gvl.NetVarProperties = properties;
                }
                // bChanged is set only after every assignment has run; if one throws, the finally
                // still hands the copy back but reports it unchanged.
                bChanged = true;
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(mo, bChanged, null);
            }
        }
    }
}
