/*
 * Edits the settings of a file transfer input action: the transfer direction, the transfer type, a
 * PLC object name and three status variable expressions. The constructor fills both combo boxes
 * with small wrapper items whose ToString supplies the display text. InitializeIntellisense swaps
 * the four text box and button pairs for IEC single-line editors, and the string properties read
 * and write whichever of the two currently exists. GetPositionOffset and SetPositionOffset rely on
 * those editors having been created, and pack the focused field and its selection into one long
 * value that they round-trip. Scaling factors are forwarded to a ControlScalingUtils instance,
 * whose sizes InitializeBounds applies.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualElem.Input
{
    public partial class FileTransferInputActionControl : UserControl, IInputActionControl
    {
        public FileTransferInputActionControl()
        {
            InitializeComponent();

            _scalingInfo = new ControlScalingUtils(this);

            // Item order is fixed: index 0 is PlcToVisu and index 1 is VisuToPlc, and the
            // TransferDirection setter depends on that order.
            _cbDirection.Items.Add(new TransferDirectionItem(TransferDirection.PlcToVisu, Strings.FileTransferDirection_PlcToVisu));
            _cbDirection.Items.Add(new TransferDirectionItem(TransferDirection.VisuToPlc, Strings.FileTransferDirection_VisuToPlc));
            _cbDirection.SelectedIndex = 0;

            // Index 0 is File and index 1 is Streaming. Setting SelectedIndex already raises
            // SelectedIndexChanged, which InitializeComponent wired up, so the label is set there
            // as well as on the next line.
            _cbTransferType.Items.Add(new TransferTypeItem(TransferType.File, Strings.FileTransferType_File));
            _cbTransferType.Items.Add(new TransferTypeItem(TransferType.Streaming, Strings.FileTransferType_Streaming));
            _cbTransferType.SelectedIndex = 0;

            _lbPlcObjectName.Text = Strings.FileTransferPlcObjName_File;
        }

        /// <summary>
        /// Stores the project handle and object guid that EditorIntelliSenseItemsCallback reads on
        /// each request. Each editor is created only while its field is null, so a second call
        /// updates those two fields but leaves the existing editors and their categories from the
        /// first call in place.
        /// </summary>
        internal void InitializeIntellisense(int hProject, Guid gdObject)
        {
            _hProject = hProject;
            _gdObject = gdObject;

            if (_iecTextEdPlcObjName == null)
            {
                _iecTextEdPlcObjName = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
                    _tbPlcObjName, _btnPlcObjNameInputAssistant,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(hProject, gdObject),
                    EditorIntelliSenseItemsCallback, hProject, gdObject);
            }
            if (_iecTextEdTransferActiveVar == null)
            {
                _iecTextEdTransferActiveVar = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
                    _tbTransferActiveVar, _btnTransferActiveVarsInputAssistant,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(hProject, gdObject),
                    EditorIntelliSenseItemsCallback, hProject, gdObject);
            }
            if (_iecTextEdTransferSuccessfulVar == null)
            {
                _iecTextEdTransferSuccessfulVar = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
                    _tbTransferSuccessfulVar, _btnTransferSuccessfulVarsInputAssistant,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(hProject, gdObject),
                    EditorIntelliSenseItemsCallback, hProject, gdObject);
            }
            if (_iecTextEdErrorCodeVar == null)
            {
                _iecTextEdErrorCodeVar = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
                    _tbErrorCodeVar, _btnErrorCodeVarsInputAssistant,
                    CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(hProject, gdObject),
                    EditorIntelliSenseItemsCallback, hProject, gdObject);
            }
        }

        /// <summary>
        /// The getter casts SelectedItem and needs an item to be selected, which the constructor
        /// ensures. The setter ignores any value other than the two listed, leaving the current
        /// selection unchanged.
        /// </summary>
        internal TransferDirection TransferDirection
        {
            get => ((TransferDirectionItem)_cbDirection.SelectedItem).Direction;
            set
            {
                switch (value)
                {
                    case TransferDirection.PlcToVisu:
                        _cbDirection.SelectedIndex = 0;
                        break;
                    case TransferDirection.VisuToPlc:
                        _cbDirection.SelectedIndex = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// The getter and setter work like TransferDirection and use the item order set up in the
        /// constructor.
        /// </summary>
        internal TransferType TransferType
        {
            get => ((TransferTypeItem)_cbTransferType.SelectedItem).TransferType;
            set
            {
                switch (value)
                {
                    case TransferType.File:
                        _cbTransferType.SelectedIndex = 0;
                        break;
                    case TransferType.Streaming:
                        _cbTransferType.SelectedIndex = 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Keeps the caption of the PLC object name field in step with the chosen type, using the
        /// file wording or the streaming wording.
        /// </summary>
        private void _cbTransferType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (((TransferTypeItem)_cbTransferType.SelectedItem).TransferType)
            {
                case TransferType.File:
                    _lbPlcObjectName.Text = Strings.FileTransferPlcObjName_File;
                    break;
                case TransferType.Streaming:
                    _lbPlcObjectName.Text = Strings.FileTransferPlcObjName_Streaming;
                    break;
            }
        }

        /// <summary>
        /// Before InitializeIntellisense runs there is no editor, so the plain text box is read and
        /// written. A null value is stored as an empty string.
        /// </summary>
        internal string PlcObjectName
        {
            get => _iecTextEdPlcObjName?.Text ?? _tbPlcObjName.Text;
            set
            {
                if (_iecTextEdPlcObjName != null)
                    _iecTextEdPlcObjName.Text = value ?? string.Empty;
                else
                    _tbPlcObjName.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Uses the same editor-or-text-box fallback and null handling as PlcObjectName.
        /// </summary>
        internal string TransferActiveVar
        {
            get => _iecTextEdTransferActiveVar?.Text ?? _tbTransferActiveVar.Text;
            set
            {
                if (_iecTextEdTransferActiveVar != null)
                    _iecTextEdTransferActiveVar.Text = value ?? string.Empty;
                else
                    _tbTransferActiveVar.Text = value ?? string.Empty;
            }
        }

        internal string TransferSuccessfulVar
        {
            get => _iecTextEdTransferSuccessfulVar?.Text ?? _tbTransferSuccessfulVar.Text;
            set
            {
                if (_iecTextEdTransferSuccessfulVar != null)
                    _iecTextEdTransferSuccessfulVar.Text = value ?? string.Empty;
                else
                    _tbTransferSuccessfulVar.Text = value ?? string.Empty;
            }
        }

        internal string ErrorCodeVar
        {
            get => _iecTextEdErrorCodeVar?.Text ?? _tbErrorCodeVar.Text;
            set
            {
                if (_iecTextEdErrorCodeVar != null)
                    _iecTextEdErrorCodeVar.Text = value ?? string.Empty;
                else
                    _tbErrorCodeVar.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// The base call scales the child controls first. The factor is then passed to the scaling
        /// helper, whose sizes InitializeBounds later reads.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);

            _scalingInfo.NotifyScaling(factor);
        }

        /// <summary>
        /// One callback shared by all four editors. It forwards to the general helper with the
        /// project handle and object guid stored by InitializeIntellisense, plus the fixed
        /// arguments false and null.
        /// </summary>
        private void EditorIntelliSenseItemsCallback(string stAccessPath,
            out System.Drawing.Icon[] icons, out string[] texts,
            out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath,
                out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate,
                _hProject, _gdObject, false, null);
        }

        /// <summary>
        /// Encodes which field has focus and its selection. The focused field is the first editor
        /// whose control contains focus, in the order 0 to 3. If none has focus, the index left by
        /// the last Get or Set call is kept, starting at 0.
        /// </summary>
        public long GetPositionOffset(Control control)
        {
            System.Diagnostics.Debug.Assert(_iecTextEdPlcObjName != null, "_iecTextEdPlcObjName != null");
            System.Diagnostics.Debug.Assert(_iecTextEdTransferActiveVar != null, "_iecTextEdTransferActiveVar != null");
            System.Diagnostics.Debug.Assert(_iecTextEdTransferSuccessfulVar != null, "_iecTextEdTransferSuccessfulVar != null");
            System.Diagnostics.Debug.Assert(_iecTextEdErrorCodeVar != null, "_iecTextEdErrorCodeVar != null");

            int iSelStart = 0;
            int iSelLength = 0;

            if (_iecTextEdPlcObjName.Control.ContainsFocus) _iFocus = 0;
            else if (_iecTextEdTransferActiveVar.Control.ContainsFocus) _iFocus = 1;
            else if (_iecTextEdTransferSuccessfulVar.Control.ContainsFocus) _iFocus = 2;
            else if (_iecTextEdErrorCodeVar.Control.ContainsFocus) _iFocus = 3;

            switch (_iFocus)
            {
                case 0:
                    iSelStart = _iecTextEdPlcObjName.SelectionStart;
                    iSelLength = _iecTextEdPlcObjName.SelectionLength;
                    break;
                case 1:
                    iSelStart = _iecTextEdTransferActiveVar.SelectionStart;
                    iSelLength = _iecTextEdTransferActiveVar.SelectionLength;
                    break;
                case 2:
                    iSelStart = _iecTextEdTransferSuccessfulVar.SelectionStart;
                    iSelLength = _iecTextEdTransferSuccessfulVar.SelectionLength;
                    break;
                case 3:
                    iSelStart = _iecTextEdErrorCodeVar.SelectionStart;
                    iSelLength = _iecTextEdErrorCodeVar.SelectionLength;
                    break;
            }
            // A selection start of -1 is treated as 0 so it does not corrupt the packed field
            // bits.
            if (iSelStart == -1) iSelStart = 0;
            // The field index goes into the upper 16 bits and the selection start into the lower
            // 16. For example, field 2 with start 5 gives 2*65536+5 = 131077, which is then
            // combined with the selection length. The value round-trips only while the start stays
            // below 65536.
            int iPos = _iFocus;
            iPos <<= 16;
            iPos += iSelStart;
            return ControlPositionHelper.CombinePosition(iPos, iSelLength);
        }

        /// <summary>
        /// The control is placed at (20, 30). Its width is the node's right edge minus 40 and its
        /// height is the initial height, both adjusted by the scaling helper. For example, a node
        /// at X=10 with Width=300 gives an unscaled width of 270.
        /// </summary>
        public void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
        {
            Location = new System.Drawing.Point(20, 30);
            _scalingInfo.UpdateInitialSize(new System.Drawing.Size(nodeBounds.X + nodeBounds.Width - 40,
                _scalingInfo.InitialSize.Height));
            Size = _scalingInfo.ResultingSize;
            BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Reverses GetPositionOffset. The control itself takes focus first, and the chosen editor
        /// is then given its selection and focus.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            System.Diagnostics.Debug.Assert(_iecTextEdPlcObjName != null, "_iecTextEdPlcObjName != null");
            System.Diagnostics.Debug.Assert(_iecTextEdTransferActiveVar != null, "_iecTextEdTransferActiveVar != null");
            System.Diagnostics.Debug.Assert(_iecTextEdTransferSuccessfulVar != null, "_iecTextEdTransferSuccessfulVar != null");
            System.Diagnostics.Debug.Assert(_iecTextEdErrorCodeVar != null, "_iecTextEdErrorCodeVar != null");

            int iSelStart = 0;
            int iSelLength = 0;
            int iPos = 0;

            // SplitPosition separates the packed position from the selection length.
            ControlPositionHelper.SplitPosition(lPositionOffset, out iPos, out iSelLength);
            int tmpPos = 0;
            // Decodes the field index from the upper 16 bits and the selection start from the
            // lower 16. For example, 131077 yields field 2 and start 5.
            tmpPos = (int)((iPos & 0xffff0000) >> 16);
            iSelStart = (int)(iPos & 0xffff);

            // An index outside 0 to 3 is still stored, but no editor is selected or focused in
            // that case.
            _iFocus = tmpPos;
            Focus();

            switch (tmpPos)
            {
                case 0:
                    _iecTextEdPlcObjName.Select(iSelStart, iSelLength);
                    _iecTextEdPlcObjName.Control.Focus();
                    break;
                case 1:
                    _iecTextEdTransferActiveVar.Select(iSelStart, iSelLength);
                    _iecTextEdTransferActiveVar.Control.Focus();
                    break;
                case 2:
                    _iecTextEdTransferSuccessfulVar.Select(iSelStart, iSelLength);
                    _iecTextEdTransferSuccessfulVar.Control.Focus();
                    break;
                case 3:
                    _iecTextEdErrorCodeVar.Select(iSelStart, iSelLength);
                    _iecTextEdErrorCodeVar.Control.Focus();
                    break;
            }
        }

        /// <summary>
        /// Disposes the designer component container only when called from Dispose rather than from
        /// a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Pairs a TransferType with its localized caption. The ComboBox shows the ToString result,
        /// and the properties read the enum value back from SelectedItem.
        /// </summary>
        class TransferTypeItem
        {
            public TransferType TransferType { get; }
            private string _displayName;

            public TransferTypeItem(TransferType transferType, string displayName)
            {
                TransferType = transferType;
                _displayName = displayName;
            }

            public override string ToString() => _displayName;
        }

        /// <summary>
        /// Same pattern as TransferTypeItem, for TransferDirection.
        /// </summary>
        class TransferDirectionItem
        {
            public TransferDirection Direction { get; }
            private string _displayName;

            public TransferDirectionItem(TransferDirection direction, string displayName)
            {
                Direction = direction;
                _displayName = displayName;
            }

            public override string ToString() => _displayName;
        }
    }
}
