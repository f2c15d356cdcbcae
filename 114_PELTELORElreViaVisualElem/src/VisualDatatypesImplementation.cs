/*
 * Property-view editors that edit a value as an expression in a single-line IEC text editor hosted
 * in a panel. BeginEdit builds the panel and lets the virtual CreateAdditionalControls carve extra
 * controls off the right edge. It stores the editor in the Tag of the panel and of each extra
 * control, which is how the accept, selection, focus and button handlers find it again. The base
 * class adds a "..." button that opens the input assistant and picks one of three completion
 * callbacks by the configured flags. The font-size subclass adds a unit drop-down and turns the
 * accepted text into a FontSizeObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.VisualElem {
    /// <summary>
    /// Edits a font size given as an expression plus a unit. For values that are not
    /// IFontSizeObject, it behaves like the base editor.
    /// </summary>
    public class FontSizeVariableTreeTableViewEditor : InputAssistantTextBoxTreeTableViewEditor {
        /// <summary>
        /// Unit entries offered in the drop-down, supplied by the creator.
        /// </summary>
        private ICollection _comboBoxItems;
        /// <summary>
        /// Drop-down of the latest BeginEdit, or null when that value was not a font-size object.
        /// AcceptEdit uses this to decide whether to build a FontSizeObject.
        /// </summary>
        private ComboBox _comboBox;

        public FontSizeVariableTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] category, ICollection comboBoxItems)
            : base(nProjectHandle, objectGuid, category) {
            _comboBoxItems = comboBoxItems;
        }

        protected override IEnumerable<Control> CreateAdditionalControls(IPropertyViewNodeDescription nodeDescription, ref Size bounds) {
            IFontSizeObject fontSizeObject = nodeDescription.Value as IFontSizeObject;
            _comboBox = null;
            if (fontSizeObject == null)
                return base.CreateAdditionalControls(nodeDescription, ref bounds);

            _comboBox = new ComboBox();

            foreach (object val in _comboBoxItems)
                _comboBox.Items.Add(val);
            // A stored unit is shown only when an expression is present; an empty expression or an
            // empty unit falls back to "pt".
            if (!string.IsNullOrEmpty(fontSizeObject.Expression))
                _comboBox.SelectedItem = (!string.IsNullOrEmpty(fontSizeObject.Unit)) ? fontSizeObject.Unit : "pt";
            else
                _comboBox.SelectedItem = "pt";
            _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBox.FlatStyle = FlatStyle.Standard;
            // The 48-wide drop-down is taken from the right before the base adds its button. With
            // a row 200 wide, the drop-down sits at 152, the 24-wide base button at 128, and the
            // editor gets the remaining 128.
            _comboBox.Size = new Size(48, bounds.Height);
            bounds.Width -= _comboBox.Size.Width;
            _comboBox.Location = new Point(bounds.Width, 0);
            _comboBox.Font = nodeDescription.Font;
            
            return base.CreateAdditionalControls(nodeDescription, ref bounds).Concat(new Control[] { _comboBox });
        }

        /// <summary>
        /// Shows only the expression text of a font-size object.
        /// </summary>
        protected override object GetValue(IPropertyViewNodeDescription nodeDescription) {
            IFontSizeObject fontSizeObject;
            if ((fontSizeObject = nodeDescription.Value as IFontSizeObject) != null)
                return fontSizeObject.Expression;
            return nodeDescription.Value;
        }

        /// <summary>
        /// Returns the plain text unless a drop-down was created and the storage-format update call
        /// reports true for this project and object. Only then is a FontSizeObject built, with "pt"
        /// when the text is empty and the selected drop-down entry otherwise.
        /// </summary>
        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control) {
            Guid GUID_UpdateFontSizeFormat = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
            Version version_UpdateFontSizeFormat = new Version(3, 5, 9, 30);
            string stVariableName = base.AcceptEdit(nodeDescription, control) as string;
            if (_comboBox == null || !StorageFormatUpdater.UpdateStorageFormatIfNecessary(ProjectHandle, ObjectGuid, GUID_UpdateFontSizeFormat, version_UpdateFontSizeFormat))
                return stVariableName;
            string stUnit;
            if (string.IsNullOrEmpty(stVariableName))
                stUnit = "pt";
            else
                stUnit = _comboBox.SelectedItem as string;
            return new FontSizeObject(stVariableName, stUnit);
        }
    }

    /// <summary>
    /// Also acts as the input assistant target, supplying the expression categories for its project
    /// and object.
    /// </summary>
    public class InputAssistantTextBoxTreeTableViewEditor : IPropertyViewEditor3, IInputAssistantTarget {
        private Guid _gdObject;
        private int _nProjectHandle;
        /// <summary>
        /// Categories used by the "..." button and by the date/time completion callback.
        /// </summary>
        private IInputAssistantCategory[] _category;
        /// <summary>
        /// Together with _callbackType, selects the completion callback wired up in BeginEdit.
        /// </summary>
        internal bool _bSupportIndexPlaceholder = false;
        private EIntelliSenseItemsCallbackType _callbackType = EIntelliSenseItemsCallbackType.CallbackTypeDefault;
        /// <summary>
        /// Editor from the most recent BeginEdit; completion callbacks read its text through
        /// CurrentEditorContent.
        /// </summary>
        protected ISingleLineIECTextEditor _editor;

        public InputAssistantTextBoxTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] category) {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
            _category = category;
        }

        /// <summary>
        /// Returns null before the first BeginEdit.
        /// </summary>
        internal string CurrentEditorContent {
            get {
                if (_editor == null) {
                    return null;
                }

                return _editor.Text;
            }
        }

        #region Implementation of IPropertyViewEditor
        /// <summary>
        /// Builds the edit panel at the node's bounds. CreateAdditionalControls runs first and
        /// shrinks size by the width it uses, so the editor fills what is left from x = 0. The text
        /// starts as the GetValue result, or as the typed character alone with the caret after it.
        /// With CallbackTypeDefault, _bSupportIndexPlaceholder chooses between the index and the
        /// plain completion callback. CallbackTypeDateTime uses the category-specific one, and any
        /// other type sets no callback.
        /// </summary>
        public virtual Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
            if (nodeDescription == null)
                throw new ArgumentNullException("nodeDescription");
            object value = GetValue(nodeDescription);
            Panel panel = new Panel();
            panel.Bounds = nodeDescription.Bounds;
            // Focus given to the panel is passed on to the editor.
            panel.GotFocus += OnPanelGotFocus;
            Size size = panel.Bounds.Size;
            IEnumerable<Control> additionalControls = CreateAdditionalControls(nodeDescription, ref size);
            ISingleLineIECTextEditor editor = APEnvironment.CreateSingleLineIECTextEditor();
            editor.InputAssistantCategories = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
            editor.BackColor = nodeDescription.BackColor;
            editor.Bounds = new Rectangle(0, 0, size.Width, size.Height);
            editor.Font = nodeDescription.Font;
            editor.ForeColor = nodeDescription.ForeColor;
            editor.Text = (cImmediate == '\0') ? (value != null ? value.ToString() : string.Empty) : cImmediate.ToString();
            if (_callbackType == EIntelliSenseItemsCallbackType.CallbackTypeDefault) {
                if (_bSupportIndexPlaceholder) {
                    editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallbackIndex);
                } else {
                    editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsCallback);
                }
            } else if (_callbackType == EIntelliSenseItemsCallbackType.CallbackTypeDateTime) {
                editor.SetIntelliSenseItemsCallback(EditorIntelliSenseItemsDateTimeCallback);
            }
            _editor = editor;
            if (cImmediate == '\0')
                editor.SelectAll();
            else
                editor.Select(1, 0);
            // The Tag links the panel and each extra control to the editor; AcceptEdit, the focus
            // handler and the button click depend on it.
            panel.Tag = editor;
            panel.Controls.Add(editor.Control);
            foreach (Control control in additionalControls) {
                control.Tag = editor;
                panel.Controls.Add(control);
            }
            return panel;
        }

        protected Guid ObjectGuid {
            get {
                return _gdObject;
            }
        }

        protected int ProjectHandle {
            get {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// Text-list enumeration values are edited by their name; other values pass through
        /// unchanged.
        /// </summary>
        protected virtual object GetValue(IPropertyViewNodeDescription nodeDescription) {
            ITextListEnumerationInfo enumInfo;
            if ((enumInfo = nodeDescription.Value as ITextListEnumerationInfo) != null)
                return enumInfo.Name;
            return nodeDescription.Value;
        }

        /// <summary>
        /// Adds a 24-wide "..." button at the right edge and reduces bounds.Width by that amount.
        /// Overrides that take their own space first and then call this get the button placed to
        /// the left of their controls.
        /// </summary>
        protected virtual IEnumerable<Control> CreateAdditionalControls(IPropertyViewNodeDescription nodeDescription, ref Size bounds) {
            Button button = new Button();
            button.FlatStyle = FlatStyle.Standard;
            button.Text = "...";
            button.Size = new Size(24, bounds.Height);
            bounds.Width -= button.Size.Width;
            button.Location = new Point(bounds.Width, 0);
            button.Font = nodeDescription.Font;
            button.Click += OnButtonClick;
            return new Control[] { button };
        }

        /// <summary>
        /// control is the panel returned by BeginEdit, and the editor is found through its Tag;
        /// without one, null is returned.
        /// </summary>
        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control) {
            ISingleLineIECTextEditor editor = control.Tag as ISingleLineIECTextEditor;
            if (editor != null)
                return editor.Text;
            return null;
        }

        public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex) {
            return false;
        }
        /// <summary>
        /// When the panel's Tag is a VariableWithConversion, the editor is looked up as the first
        /// child control instead. The packed range is clamped to the text: a start beyond the end
        /// becomes 0, and the length is cut to end at the last character. For example, a
        /// 5-character text with start 3 and length 10 gives start 3, length 2.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control) {
            ISingleLineIECTextEditor editor = null;
            if (control.Tag is VariableWithConversion) {
                editor = control.Controls[0] as ISingleLineIECTextEditor;
            } else {
                editor = control.Tag as ISingleLineIECTextEditor;
            }
            if (editor == null)
                return;
            int nStart, nLength;
            ControlPositionHelper.SplitPosition(lPositionOffset, out nStart, out nLength);
            if (nStart > editor.Text.Length)
                nStart = 0;
            if (nStart + nLength > editor.Text.Length)
                nLength = editor.Text.Length - nStart;
            editor.Select(nStart, nLength);
        }
        /// <summary>
        /// Uses the same editor lookup as SetPositionOffset and returns start 0, length 0 when no
        /// editor is found.
        /// </summary>
        public long GetPositionOffset(Control control) {
            ISingleLineIECTextEditor editor = null;
            if (control.Tag is VariableWithConversion) {
                editor = control.Controls[0] as ISingleLineIECTextEditor;
            } else {
                editor = control.Tag as ISingleLineIECTextEditor;
            }
            int nStart = 0, nLength = 0;
            if (editor != null) {
                nStart = editor.SelectionStart;
                nLength = editor.SelectionLength;
            }
            return ControlPositionHelper.CombinePosition(nStart, nLength);
        }
        #endregion

        #region Implementation
        internal void OnPanelGotFocus(object sender, EventArgs e) {
            ISingleLineIECTextEditor editor = (sender as Control).Tag as ISingleLineIECTextEditor;
            if (editor != null)
                editor.Control.Focus();
        }

        /// <summary>
        /// The sender is the "..." button, whose Tag holds the editor, so it serves both as the
        /// dialog owner and as the control the editor is read from.
        /// </summary>
        internal void OnButtonClick(object sender, EventArgs e) {
            PerformButtonClick(sender as Control, sender as Control);
        }

        /// <summary>
        /// The three completion callbacks differ only in what they pass on: the index-placeholder
        /// flag (false here, true in the next), and either the current editor text or, for
        /// date/time, the configured categories.
        /// </summary>
        internal void EditorIntelliSenseItemsCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, CurrentEditorContent);
        }
        internal void EditorIntelliSenseItemsCallbackIndex(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, true, CurrentEditorContent);
        }
        internal void EditorIntelliSenseItemsDateTimeCallback(string stAccessPath, out System.Drawing.Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate) {
            InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, _category);
        }
        #endregion

        #region IInputAssistantTarget Members
        /// <summary>
        /// As an input assistant target it offers no argument formatters, is always enabled and
        /// does nothing when the assistant completes.
        /// </summary>
        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter {
            get { return null; }
        }

        public IInputAssistantCategory[] GetInputAssistantCategories() {
            return CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(_nProjectHandle, _gdObject);
        }

        public void InputAssistantCompleted(string stText) {
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter {
            get { return null; }
        }

        public bool IsEnabled {
            get { return true; }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter {
            get { return null; }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter {
            get { return null; }
        }
        #endregion

        internal bool SupportIndexPlaceholder {
            set {
                _bSupportIndexPlaceholder = value;
            }
        }

        internal EIntelliSenseItemsCallbackType IntellisenseCallbackType {
            set {
                _callbackType = value;
            }
        }

        #region IPropertyViewEditor3 Members
        /// <summary>
        /// Opens the input assistant for the configured categories and writes its result into the
        /// editor; it returns null on every path. Nothing happens without an editor in the Tag, a
        /// primary project or categories.
        /// </summary>
        public Control PerformButtonClick(System.Windows.Forms.IWin32Window owner, Control control) {
            if (control == null)
                return null;
            ISingleLineIECTextEditor editor = control.Tag as ISingleLineIECTextEditor;
            if (editor == null)
                return null;
            if (((IEngine)APEnvironment.Engine).Projects.PrimaryProject == null || _category == null)
                return null;
            try {
                int nProjectHandle;
                Guid gdObjectGuid;
                // Resolves the project and object context to use; a negative resolved handle falls
                // back to the primary project's handle.
                InputAssistantUtilities.GetIntellisenseContext(_nProjectHandle, _gdObject, out nProjectHandle, out gdObjectGuid);
                IInputAssistantService iais = APEnvironment.CreateInputAssistantService();
                int appAddress;
                appAddress = ((nProjectHandle >= 0) ? nProjectHandle : ((IEngine)APEnvironment.Engine).Projects.PrimaryProject.Handle);
                Debug.Assert(iais != null);
                string stText = iais.Invoke(_category, null, null, null, null, null, appAddress, gdObjectGuid, owner);
                // A null result leaves the text unchanged. Exceptions from the dialog are
                // swallowed, and focus still returns to the editor.
                if (stText != null)
                    editor.Text = stText;
            } catch {
            }
            editor.Control.Focus();
            return null;
        }

        public bool IsTextEditable(Control control) {
            return true;
        }

        /// <summary>
        /// Reads and writes the text through the Tag. Without an editor, ConvertToString returns an
        /// empty string and ConvertFromString does nothing.
        /// </summary>
        public string ConvertToString(Control control) {
            ISingleLineIECTextEditor editor = control != null ? control.Tag as ISingleLineIECTextEditor : null;
            return (editor != null) ? editor.Text : string.Empty;
        }

        public void ConvertFromString(string stText, Control control) {
            ISingleLineIECTextEditor editor = control != null ? control.Tag as ISingleLineIECTextEditor : null;
            if (editor != null)
                editor.Text = stText;
        }
        #endregion
    }
}
