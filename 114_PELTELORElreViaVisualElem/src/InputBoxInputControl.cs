/*
 * Builds the settings panel for an input action that opens a dialog. The panel holds the edited
 * variable (or a text-variable option), an optional conversion, a format string, min and max
 * limits, a dialog title, password mode, the dialog type and where the dialog appears. The
 * constructor fills the dialog-type combo box from the dialogs found in the project.
 * InitializeIntellisense must then be called with a project handle and object GUID to obtain IEC
 * text editors for the text-box and button pairs; until then every string property reads and
 * writes the plain text boxes. Radio-button handlers feed UpdateControlStates,
 * UpdateConversionControl and UpdateDialogPositionControls, and SetPositionOffset and
 * GetPositionOffset pack the focused field and caret into one value.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ActionObject;
#endregion

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// User control for configuration of Input controls of visualization box.
    /// </summary>
    public class InputBoxInputControl : UserControl, IInputActionControl
    {

        #region Windows Form Designer generated code

        private TextBox _tbVar;
        private Button _btVar;
        /// <summary>
        /// Editors obtained in InitializeIntellisense for the text-box and button pairs; each stays
        /// null until then, and its matching property reads and writes the designer text box in
        /// that case.
        /// </summary>
        private ISingleLineIECTextEditor _iecTextEd;
        private ISingleLineIECTextEditor _iecTextEdMin;
        private ISingleLineIECTextEditor _iecTextEdMax;
        private ISingleLineIECTextEditor _iecTextEdDialogTitle;
        private ISingleLineIECTextEditor _iecTextConversion;
        /// <summary>
        /// The two position editors have the ISingleLineIECTextEditor7 type, returned by the
        /// overload that also takes a helper text.
        /// </summary>
        private ISingleLineIECTextEditor7 _iecTextPosX;
        private ISingleLineIECTextEditor7 _iecTextPosY;
        private Panel _pnConfiguration;
        /// <summary>
        /// Stored at the end of InitializeIntellisense; the IntelliSense callbacks and the
        /// InputType getter read these fields when they run, so they always see the values from the
        /// latest call.
        /// </summary>
        private int _nProjectHandle;
        private Button _btDialogTitle;
        private Label _lbDialogTitle;
        private TextBox _tbDialogTitle;
        private Button _btMax;
        private Label _lbMax;
        private TextBox _tbMax;
        private Button _btMin;
        private Label _lbMin;
        private TextBox _tbMin;
        private CheckBox _cbPassword;
        private RadioButton _rbUseTextVariable;
        private RadioButton _rbUseSpecificVariable;
        private GroupBox _gbEditVar;
        private Label _lbEditType;
        private Guid _gdObject;
        private IconComboBox _cbNewEditType;
        private Button _btConversion;
        private TextBox _tbConversion;
        private Label _lbConversion;
        private SplitContainerDpiAware _splitContVariable;
        private Panel _panelConversion;
        /// <summary>
        /// Scaling helper created in the constructor with PANEL_MARGIN; ScaleControl feeds it, and
        /// InitializeBounds reads its sizes and margin.
        /// </summary>
        private ControlScalingUtils _scalingInfo;
        private const int PANEL_MARGIN = 6;
        /// <summary>
        /// Dialog name that, when found among the project's dialogs, is offered as the single "edit
        /// with limits" IconComboBoxItem instead of being listed under its own name.
        /// </summary>
        private const string VISUDIALOGWITHLIMITS = "VisuDialogs.TextinputWithLimits";
        private Label _lbFormat;
        private TextBox _tbFormat;
        private ToolTip toolTip1;
        private IContainer components;
        private Panel _panelFormat;
        private GroupBox _gBDialogPosition;
        private RadioButton _rBPositionCentered;
        private RadioButton _rBPositionGlobal;
        private RadioButton _rbPositionXY;
        private Label _lbPositionX;
        private TextBox _tBPositionY;
        private Label label1;
        private TextBox _tBPositionX;
        private Button _bPosYInput;
        private Button _bPosXInput;

        /// <summary>
        /// Designer layout: the controls go into the two panels of _splitContVariable, and only the
        /// variable text box and the five radio buttons get event handlers here; the IEC editors
        /// come later from InitializeIntellisense.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(InputBoxInputControl));
            this._tbVar = new TextBox();
            this._btVar = new Button();
            this._pnConfiguration = new Panel();
            this._splitContVariable = new SplitContainerDpiAware();
            this._cbNewEditType = new IconComboBox();
            this._lbEditType = new Label();
            this._gbEditVar = new GroupBox();
            this._panelFormat = new Panel();
            this._lbFormat = new Label();
            this._tbFormat = new TextBox();
            this._rbUseTextVariable = new RadioButton();
            this._rbUseSpecificVariable = new RadioButton();
            this._panelConversion = new Panel();
            this._lbConversion = new Label();
            this._btConversion = new Button();
            this._tbConversion = new TextBox();
            this._gBDialogPosition = new GroupBox();
            this._bPosYInput = new Button();
            this._bPosXInput = new Button();
            this._tBPositionY = new TextBox();
            this.label1 = new Label();
            this._tBPositionX = new TextBox();
            this._lbPositionX = new Label();
            this._rbPositionXY = new RadioButton();
            this._rBPositionCentered = new RadioButton();
            this._rBPositionGlobal = new RadioButton();
            this._tbMin = new TextBox();
            this._lbMin = new Label();
            this._btMin = new Button();
            this._cbPassword = new CheckBox();
            this._tbMax = new TextBox();
            this._btDialogTitle = new Button();
            this._lbMax = new Label();
            this._lbDialogTitle = new Label();
            this._btMax = new Button();
            this._tbDialogTitle = new TextBox();
            this.toolTip1 = new ToolTip(this.components);
            this._pnConfiguration.SuspendLayout();
            ((ISupportInitialize)this._splitContVariable).BeginInit();
            this._splitContVariable.Panel1.SuspendLayout();
            this._splitContVariable.Panel2.SuspendLayout();
            this._splitContVariable.SuspendLayout();
            this._gbEditVar.SuspendLayout();
            this._panelFormat.SuspendLayout();
            this._panelConversion.SuspendLayout();
            this._gBDialogPosition.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tbVar
            // 
            resources.ApplyResources(this._tbVar, "_tbVar");
            this._tbVar.Name = "_tbVar";
            this._tbVar.TextChanged += new EventHandler(this.VariableChanged);
            // 
            // _btVar
            // 
            resources.ApplyResources(this._btVar, "_btVar");
            this._btVar.Name = "_btVar";
            // 
            // _pnConfiguration
            // 
            resources.ApplyResources(this._pnConfiguration, "_pnConfiguration");
            this._pnConfiguration.Controls.Add(this._splitContVariable);
            this._pnConfiguration.Name = "_pnConfiguration";
            // 
            // _splitContVariable
            // 
            resources.ApplyResources(this._splitContVariable, "_splitContVariable");
            this._splitContVariable.Name = "_splitContVariable";
            this._splitContVariable.Panel1.Controls.Add(this._cbNewEditType);
            this._splitContVariable.Panel1.Controls.Add(this._lbEditType);
            this._splitContVariable.Panel1.Controls.Add(this._gbEditVar);
            this._splitContVariable.Panel2.Controls.Add(this._gBDialogPosition);
            this._splitContVariable.Panel2.Controls.Add(this._tbMin);
            this._splitContVariable.Panel2.Controls.Add(this._lbMin);
            this._splitContVariable.Panel2.Controls.Add(this._btMin);
            this._splitContVariable.Panel2.Controls.Add(this._cbPassword);
            this._splitContVariable.Panel2.Controls.Add(this._tbMax);
            this._splitContVariable.Panel2.Controls.Add(this._btDialogTitle);
            this._splitContVariable.Panel2.Controls.Add(this._lbMax);
            this._splitContVariable.Panel2.Controls.Add(this._lbDialogTitle);
            this._splitContVariable.Panel2.Controls.Add(this._btMax);
            this._splitContVariable.Panel2.Controls.Add(this._tbDialogTitle);
            // 
            // _cbNewEditType
            // 
            resources.ApplyResources(this._cbNewEditType, "_cbNewEditType");
            this._cbNewEditType.DrawMode = DrawMode.OwnerDrawFixed;
            this._cbNewEditType.FormattingEnabled = true;
            this._cbNewEditType.Name = "_cbNewEditType";
            // 
            // _lbEditType
            // 
            resources.ApplyResources(this._lbEditType, "_lbEditType");
            this._lbEditType.Name = "_lbEditType";
            // 
            // _gbEditVar
            // 
            resources.ApplyResources(this._gbEditVar, "_gbEditVar");
            this._gbEditVar.Controls.Add(this._panelFormat);
            this._gbEditVar.Controls.Add(this._rbUseTextVariable);
            this._gbEditVar.Controls.Add(this._rbUseSpecificVariable);
            this._gbEditVar.Controls.Add(this._tbVar);
            this._gbEditVar.Controls.Add(this._btVar);
            this._gbEditVar.Controls.Add(this._panelConversion);
            this._gbEditVar.Name = "_gbEditVar";
            this._gbEditVar.TabStop = false;
            // 
            // _panelFormat
            // 
            this._panelFormat.Controls.Add(this._lbFormat);
            this._panelFormat.Controls.Add(this._tbFormat);
            resources.ApplyResources(this._panelFormat, "_panelFormat");
            this._panelFormat.Name = "_panelFormat";
            // 
            // _lbFormat
            // 
            resources.ApplyResources(this._lbFormat, "_lbFormat");
            this._lbFormat.Name = "_lbFormat";
            // 
            // _tbFormat
            // 
            resources.ApplyResources(this._tbFormat, "_tbFormat");
            this._tbFormat.Name = "_tbFormat";
            this.toolTip1.SetToolTip(this._tbFormat, resources.GetString("_tbFormat.ToolTip"));
            // 
            // _rbUseTextVariable
            // 
            resources.ApplyResources(this._rbUseTextVariable, "_rbUseTextVariable");
            this._rbUseTextVariable.Name = "_rbUseTextVariable";
            this._rbUseTextVariable.TabStop = true;
            this._rbUseTextVariable.UseVisualStyleBackColor = true;
            this._rbUseTextVariable.CheckedChanged += new EventHandler(this._rbUseTextVariable_CheckedChanged);
            // 
            // _rbUseSpecificVariable
            // 
            resources.ApplyResources(this._rbUseSpecificVariable, "_rbUseSpecificVariable");
            this._rbUseSpecificVariable.Name = "_rbUseSpecificVariable";
            this._rbUseSpecificVariable.TabStop = true;
            this._rbUseSpecificVariable.UseVisualStyleBackColor = true;
            this._rbUseSpecificVariable.CheckedChanged += new EventHandler(this._rbUseSpecificVariable_CheckedChanged);
            // 
            // _panelConversion
            // 
            resources.ApplyResources(this._panelConversion, "_panelConversion");
            this._panelConversion.Controls.Add(this._lbConversion);
            this._panelConversion.Controls.Add(this._btConversion);
            this._panelConversion.Controls.Add(this._tbConversion);
            this._panelConversion.Name = "_panelConversion";
            // 
            // _lbConversion
            // 
            resources.ApplyResources(this._lbConversion, "_lbConversion");
            this._lbConversion.Name = "_lbConversion";
            // 
            // _btConversion
            // 
            resources.ApplyResources(this._btConversion, "_btConversion");
            this._btConversion.ForeColor = Color.Transparent;
            this._btConversion.Image = Strings.UnitConversion_Editor;
            this._btConversion.Name = "_btConversion";
            this._btConversion.UseVisualStyleBackColor = true;
            // 
            // _tbConversion
            // 
            resources.ApplyResources(this._tbConversion, "_tbConversion");
            this._tbConversion.Name = "_tbConversion";
            // 
            // _gBDialogPosition
            // 
            resources.ApplyResources(this._gBDialogPosition, "_gBDialogPosition");
            this._gBDialogPosition.Controls.Add(this._bPosYInput);
            this._gBDialogPosition.Controls.Add(this._bPosXInput);
            this._gBDialogPosition.Controls.Add(this._tBPositionY);
            this._gBDialogPosition.Controls.Add(this.label1);
            this._gBDialogPosition.Controls.Add(this._tBPositionX);
            this._gBDialogPosition.Controls.Add(this._lbPositionX);
            this._gBDialogPosition.Controls.Add(this._rbPositionXY);
            this._gBDialogPosition.Controls.Add(this._rBPositionCentered);
            this._gBDialogPosition.Controls.Add(this._rBPositionGlobal);
            this._gBDialogPosition.Name = "_gBDialogPosition";
            this._gBDialogPosition.TabStop = false;
            // 
            // _bPosYInput
            // 
            resources.ApplyResources(this._bPosYInput, "_bPosYInput");
            this._bPosYInput.Name = "_bPosYInput";
            this._bPosYInput.UseVisualStyleBackColor = true;
            // 
            // _bPosXInput
            // 
            resources.ApplyResources(this._bPosXInput, "_bPosXInput");
            this._bPosXInput.Name = "_bPosXInput";
            this._bPosXInput.UseVisualStyleBackColor = true;
            // 
            // _tBPositionY
            // 
            resources.ApplyResources(this._tBPositionY, "_tBPositionY");
            this._tBPositionY.Name = "_tBPositionY";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tBPositionX
            // 
            resources.ApplyResources(this._tBPositionX, "_tBPositionX");
            this._tBPositionX.Name = "_tBPositionX";
            // 
            // _lbPositionX
            // 
            resources.ApplyResources(this._lbPositionX, "_lbPositionX");
            this._lbPositionX.Name = "_lbPositionX";
            // 
            // _rbPositionXY
            // 
            resources.ApplyResources(this._rbPositionXY, "_rbPositionXY");
            this._rbPositionXY.Name = "_rbPositionXY";
            this._rbPositionXY.TabStop = true;
            this._rbPositionXY.UseVisualStyleBackColor = true;
            this._rbPositionXY.CheckedChanged += new EventHandler(this._rbPositionXY_CheckedChanged);
            // 
            // _rBPositionCentered
            // 
            resources.ApplyResources(this._rBPositionCentered, "_rBPositionCentered");
            this._rBPositionCentered.Name = "_rBPositionCentered";
            this._rBPositionCentered.TabStop = true;
            this._rBPositionCentered.UseVisualStyleBackColor = true;
            this._rBPositionCentered.CheckedChanged += new EventHandler(this._rBPositionCentered_CheckedChanged);
            // 
            // _rBPositionGlobal
            // 
            resources.ApplyResources(this._rBPositionGlobal, "_rBPositionGlobal");
            this._rBPositionGlobal.Name = "_rBPositionGlobal";
            this._rBPositionGlobal.TabStop = true;
            this._rBPositionGlobal.UseVisualStyleBackColor = true;
            this._rBPositionGlobal.CheckedChanged += new EventHandler(this._rBPositionGlobal_CheckedChanged);
            // 
            // _tbMin
            // 
            resources.ApplyResources(this._tbMin, "_tbMin");
            this._tbMin.Name = "_tbMin";
            // 
            // _lbMin
            // 
            resources.ApplyResources(this._lbMin, "_lbMin");
            this._lbMin.Name = "_lbMin";
            // 
            // _btMin
            // 
            resources.ApplyResources(this._btMin, "_btMin");
            this._btMin.Name = "_btMin";
            // 
            // _cbPassword
            // 
            resources.ApplyResources(this._cbPassword, "_cbPassword");
            this._cbPassword.Name = "_cbPassword";
            this._cbPassword.UseVisualStyleBackColor = true;
            // 
            // _tbMax
            // 
            resources.ApplyResources(this._tbMax, "_tbMax");
            this._tbMax.Name = "_tbMax";
            // 
            // _btDialogTitle
            // 
            resources.ApplyResources(this._btDialogTitle, "_btDialogTitle");
            this._btDialogTitle.Name = "_btDialogTitle";
            // 
            // _lbMax
            // 
            resources.ApplyResources(this._lbMax, "_lbMax");
            this._lbMax.Name = "_lbMax";
            // 
            // _lbDialogTitle
            // 
            resources.ApplyResources(this._lbDialogTitle, "_lbDialogTitle");
            this._lbDialogTitle.Name = "_lbDialogTitle";
            // 
            // _btMax
            // 
            resources.ApplyResources(this._btMax, "_btMax");
            this._btMax.Name = "_btMax";
            // 
            // _tbDialogTitle
            // 
            resources.ApplyResources(this._tbDialogTitle, "_tbDialogTitle");
            this._tbDialogTitle.Name = "_tbDialogTitle";
            // 
            // InputBoxInputControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._pnConfiguration);
            this.Name = "InputBoxInputControl";
            this._pnConfiguration.ResumeLayout(false);
            this._splitContVariable.Panel1.ResumeLayout(false);
            this._splitContVariable.Panel2.ResumeLayout(false);
            this._splitContVariable.Panel2.PerformLayout();
            ((ISupportInitialize)this._splitContVariable).EndInit();
            this._splitContVariable.ResumeLayout(false);
            this._gbEditVar.ResumeLayout(false);
            this._gbEditVar.PerformLayout();
            this._panelFormat.ResumeLayout(false);
            this._panelFormat.PerformLayout();
            this._panelConversion.ResumeLayout(false);
            this._panelConversion.PerformLayout();
            this._gBDialogPosition.ResumeLayout(false);
            this._gBDialogPosition.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Member Variables

        /// <summary>
        /// Set by the constructor when no dialogs are found in the project; the fixed dialog names
        /// are then offered, and the InputType getter adds the dialogs library when a type other
        /// than Edit is read.
        /// </summary>
        private bool _bNoPad = false;
        /// <summary>
        /// Index of the field last given focus by SetPositionOffset or found focused by
        /// GetPositionOffset: 0 variable, 1 min, 2 max, 3 dialog title, 5 and 6 the X and Y
        /// position editors.
        /// </summary>
        private int _iFocus = 0;
        /// <summary>
        /// Cleared by InitializeIntellisense when no conversion category is available;
        /// UpdateConversionControl then hides the conversion panel and collapses its space.
        /// </summary>
        private bool _bShowConversionControl = true;
        /// <summary>
        /// True while the layout is shrunk for the hidden conversion panel, so the shrink is
        /// applied only once and the format panel is moved back down only once.
        /// </summary>
        private bool _bAdjustedConversionControl = false;

        /// <summary>
        /// Set while UpdateDialogPositionControls changes the position radio buttons, so their
        /// CheckedChanged handlers do not call it again.
        /// </summary>
        private bool _bDuringReload = false;

        #endregion


        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the InputBoxInputControl class.
        /// </summary>
        public InputBoxInputControl()
        {
            // The designer controls must exist before the scaling helper and the combo box items
            // below use them.
            InitializeComponent();

            // Captures the control's layout with a margin of PANEL_MARGIN; ScaleControl keeps it
            // informed of later scaling.
            _scalingInfo = new ControlScalingUtils(this, PANEL_MARGIN);

            // Dialog names filtered by DialogSearchType.OnlyNumpadsKeypads; an empty result
            // chooses the fixed list below, otherwise the names found are offered.
            string[] stDialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads, true);

            // The Default entry depends on CompilerVersions.GE_V35_4, so the list starts with
            // Default then Edit, or with Edit alone.
            if (CompilerVersions.GE_V35_4)
                _cbNewEditType.Items.Add(new IconComboBoxItem(ElreVia.VisualElem.Strings.InputTypeDefault, null, InputEditTypes.Default.ToString()));
            _cbNewEditType.Items.Add(new IconComboBoxItem(ElreVia.VisualElem.Strings.InputTypeEdit, null, InputEditTypes.Edit.ToString()));
            
            // With no dialogs found, fixed names are offered, and _bNoPad records that the dialogs
            // library may have to be added when the type is read.
            if (stDialogs.Length == 0)
            {
                _bNoPad = true;
                if (CompilerVersions.GE_V35_4)
                    _cbNewEditType.Items.Add(new IconComboBoxItem(ElreVia.VisualElem.Strings.InputTypeEditwithLimits, null, InputEditTypes.InputWithLimits.ToString()));
                // Plain string items: InputType reads these through ToString, whereas
                // IconComboBoxItem entries are read through their Tag.
                _cbNewEditType.Items.Add("VisuDialogs.Numpad");
                _cbNewEditType.Items.Add("VisuDialogs.Keypad");
                if (CompilerVersions.GE_V35_8)
                {
                    _cbNewEditType.Items.Add("VisuDialogs.NumpadExtended");
                }
            }
            else
            {
                // The limits entry is added at most once, at the first dialog equal to or
                // containing VISUDIALOGWITHLIMITS; the second loop then lists every other dialog
                // by name, skipping any that contain it. Example: found dialogs
                // "VisuDialogs.Numpad" and "VisuDialogs.TextinputWithLimits" give Edit, the limits
                // entry and "VisuDialogs.Numpad", after Default if the version flag is set.
                for (int i = 0; i < stDialogs.Length; i++)
                {
                    if (stDialogs[i].Equals(VISUDIALOGWITHLIMITS) || stDialogs[i].Contains(VISUDIALOGWITHLIMITS))
                    {
                        _cbNewEditType.Items.Add(new IconComboBoxItem(ElreVia.VisualElem.Strings.InputTypeEditwithLimits, null, InputEditTypes.InputWithLimits.ToString()));
                        break;
                    }
                }
                for (int i = 0; i < stDialogs.Length; i++)
                {
                    if (!stDialogs[i].Contains(VISUDIALOGWITHLIMITS))
                    {
                        _cbNewEditType.Items.Add(stDialogs[i].ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Passes each scaling factor to _scalingInfo after the base scaling, so the sizes
        /// InitializeBounds reads follow the control's scaling.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            _scalingInfo.NotifyScaling(factor);
        }

        #endregion


        #region Initialize and Fill Controls

        /// <summary>
        /// Initializes intellisense used in single-line IEC text editor controls.
        /// </summary>
        /// <param name="nProjectHandle">Project handle</param>
        /// <param name="gdObject">Action object</param>
        public void InitializeIntellisense(int nProjectHandle, Guid gdObject)
        {
            // Expression categories shared by all editors created below except the conversion
            // editor, which gets its own category.
            IInputAssistantCategory[] ct = CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject);

            // Each editor is created only while its field is null, so repeated calls keep the
            // existing editors and their text, while the handle and GUID stored at the end are
            // still refreshed.
            if (_iecTextEd == null)
            {
                _iecTextEd = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbVar,
                                                            _btVar,
                                                            ct,
                                                            EditorIntelliSenseItemsCallback,
                                                            nProjectHandle,
                                                            gdObject);
                // Only an editor implementing ISingleLineIECTextEditor3 exposes TextChanged here;
                // hooking it makes typing in the variable editor re-run UpdateConversionControl
                // through VariableChanged.
                if (_iecTextEd is ISingleLineIECTextEditor3)
                {
                    ISingleLineIECTextEditor3 texd = (ISingleLineIECTextEditor3)_iecTextEd;
                    texd.TextChanged += VariableChanged;
                }
            }
            if (_iecTextEdMin == null)
                _iecTextEdMin = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbMin,
                                                            _btMin,
                                                            ct,
                                                            EditorIntelliSenseItemsCallback,
                                                            nProjectHandle,
                                                            gdObject);


            if (_iecTextEdMax == null)
                _iecTextEdMax = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbMax,
                                                            _btMax,
                                                            ct,
                                                            EditorIntelliSenseItemsCallback,
                                                            nProjectHandle,
                                                            gdObject);

            if (_iecTextEdDialogTitle == null)
                _iecTextEdDialogTitle = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tbDialogTitle,
                                                            _btDialogTitle,
                                                            ct,
                                                            EditorIntelliSenseItemsCallback,
                                                            nProjectHandle,
                                                            gdObject);

            // The position editors use an overload that also passes a helper text resource for X
            // and Y.
            if (_iecTextPosX == null)
                _iecTextPosX = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tBPositionX,
                                                            _bPosXInput,
                                                            ct,
                                                            EditorIntelliSenseItemsCallback,
                                                            nProjectHandle,
                                                            gdObject,
                                                            ElreVia.VisualElem.Strings.Input_InputBox_PositionHelperTextX);

            if (_iecTextPosY == null)
                _iecTextPosY = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(_tBPositionY,
                                                            _bPosYInput,
                                                            ct,
                                                            EditorIntelliSenseItemsCallback,
                                                            nProjectHandle,
                                                            gdObject,
                                                            ElreVia.VisualElem.Strings.Input_InputBox_PositionHelperTextY);

            // Decided only on the first call: a null conversion category clears
            // _bShowConversionControl, and then no conversion editor is created.
            if (_iecTextConversion == null)
            {
                ct = null;
                ct = InputAssistantUtilities.FillConversionCategory(nProjectHandle, gdObject);

                if (ct == null)
                    _bShowConversionControl = false;

                if (_bShowConversionControl)
                {
                    _iecTextConversion = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditor(_tbConversion,
                                                                _btConversion,
                                                                ct,
                                                                EditorIntelliSenseConversionItemsCallback,
                                                                nProjectHandle,
                                                                gdObject);
                }
                // Applies the outcome at once: either hides and collapses the conversion panel, or
                // enables it according to the current variable choice.
                UpdateConversionControl();
            }

             // Stored after the editors exist; the callbacks passed above read these fields each
             // time they are invoked, not when they are created.
             _nProjectHandle = nProjectHandle;
             _gdObject = gdObject;
        }

        /// <summary>
        /// Gets or sets the variable.
        /// </summary>
        public string Variable
        {
            // Reads from the IEC editor once InitializeIntellisense has created it, otherwise from
            // the designer text box; Conversion, Min, Max, DialogTitle and the position properties
            // follow the same pattern.
            get
            {
                if (_iecTextEd != null)
                    return _iecTextEd.Text;
                else
                    return _tbVar.Text;
            }
            set
            {
                // Null is stored as an empty string in whichever control is active.
                string stValue = value == null ? string.Empty : value;
                if (_iecTextEd != null)
                    _iecTextEd.Text = stValue;
                else
                    _tbVar.Text = stValue;
            }
        }

        /// <summary>
        /// Gets or sets the conversion string.
        /// </summary>
        public string Conversion
        {
            get
            {
                if (_iecTextConversion != null)
                    return _iecTextConversion.Text;
                else
                    return _tbConversion.Text;
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                if (_iecTextConversion != null)
                    _iecTextConversion.Text = stValue;
                else
                    _tbConversion.Text = stValue;
            }

        }

        /// <summary>
        /// Gets or sets the formatting string.
        /// </summary>
        public string Format
        {
            get
            {
                // Format has no IEC editor and uses the plain text box in every case.
                return _tbFormat.Text;
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                _tbFormat.Text = stValue;
            }
        }

        /// <summary>
        /// Gets or sets the type of the input box dialog.
        /// </summary>
        public string InputType
        {
            get
            {
                // With no selection, the result falls back to Default or Edit depending on
                // CompilerVersions.GE_V35_4, matching how the setter treats an empty value.
                if (_cbNewEditType.SelectedItem != null)
                {
                    IconComboBoxItem item = _cbNewEditType.SelectedItem as IconComboBoxItem;
                    string stEditType = null;

                    // IconComboBoxItem entries carry the type name in Tag; plain string entries
                    // are their own name.
                    if (item != null)
                        stEditType = item.Tag.ToString();
                    else
                        stEditType = _cbNewEditType.SelectedItem.ToString();

                    // Reading this property has a side effect: when the project had no dialogs and
                    // the chosen type is not Edit, InputUtilities adds the dialogs library using
                    // the stored handle and GUID. Selecting Default or the limits entry in that
                    // case also triggers it.
                    if (_bNoPad && !stEditType.Equals(InputEditTypes.Edit.ToString()))
                        InputUtilities.AddVisuDialogsLibrary(_nProjectHandle, _gdObject);

                    return stEditType;
                }
                else if (CompilerVersions.GE_V35_4)
                    return InputEditTypes.Default.ToString();
                else
                    return InputEditTypes.Edit.ToString();
            }
            set
            {
                // Null or empty values are mapped to the version-dependent default before the
                // search.
                string stValue = value == null ? string.Empty : value.ToString();

                if (string.IsNullOrEmpty(stValue))
                {
                    if (CompilerVersions.GE_V35_4)
                        stValue = InputEditTypes.Default.ToString();
                    else
                        stValue = InputEditTypes.Edit.ToString();
                }
                // Selects the first item whose name equals the value exactly, case included; if
                // nothing matches, the previous selection stays as it was.
                for (int i = 0; i < _cbNewEditType.Items.Count; i++)
                {
                    IconComboBoxItem item = _cbNewEditType.Items[i] as IconComboBoxItem;
                    string item_name = null;

                    if (item != null)
                        item_name = item.Tag.ToString();
                    else
                        item_name = _cbNewEditType.Items[i].ToString();

                    if (item_name.Equals(stValue))
                    {
                        _cbNewEditType.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimal value, than be inserted by the user.
        /// </summary>
        public string Min
        {
            get
            {
                if (_iecTextEdMin != null)
                {
                    return _iecTextEdMin.Text;
                }
                else
                {
                    return _tbMin.Text;
                }
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                if (_iecTextEdMin != null)
                {
                    _iecTextEdMin.Text = stValue;
                }
                else
                {
                    _tbMin.Text = stValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximal value, than be inserted by the user.
        /// </summary>
        public string Max
        {
            get
            {
                if (_iecTextEdMax != null)
                {
                    return _iecTextEdMax.Text;
                }
                else
                {
                    return _tbMax.Text;
                }
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                if (_iecTextEdMax != null)
                {
                    _iecTextEdMax.Text = stValue;
                }
                else
                {
                    _tbMax.Text = stValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the dialog title.
        /// </summary>
        public string DialogTitle
        {
            get
            {
                if (_iecTextEdDialogTitle != null)
                {
                    return _iecTextEdDialogTitle.Text;
                }
                else
                {
                    return _tbDialogTitle.Text;
                }
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                if (_iecTextEdDialogTitle != null)
                {
                    _iecTextEdDialogTitle.Text = stValue;
                }
                else
                {
                    _tbDialogTitle.Text = stValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the password input mode.
        /// </summary>
        public bool PasswordInput
        {
            get
            {
                return _cbPassword.Checked;
            }
            set
            {
                _cbPassword.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use the text variable.
        /// </summary>
        public bool UseTextOutputVariable
        {
            get
            {
                return _rbUseTextVariable.Checked;
            }
            set
            {
                // Besides the radio button, UpdateControlStates sets the opposite radio button and
                // updates the variable editor and the conversion panel.
                _rbUseTextVariable.Checked = value;
                UpdateControlStates(value);
            }
        }

        /// <summary>
        /// Gets or sets the dialog position settings.
        /// </summary>
        public DialogPositionSetting DialogPosition
        {
            get
            {
               // The setting is derived from the three radio buttons, not kept in a field; the
               // setter goes through UpdateDialogPositionControls.
               return GetCurrentDialogPositionSetting();
            }
            set
            {
                UpdateDialogPositionControls(value);
            }
        }

        /// <summary>
        /// Gets or sets the x-position value.
        /// </summary>
        public string DialogPosX
        {
            get
            {
                if (_iecTextPosX != null)
                {
                    return _iecTextPosX.Text;
                }
                else
                {
                    return _tBPositionX.Text;
                }
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                if (_iecTextPosX != null)
                {
                    _iecTextPosX.Text = stValue;
                }
                else
                {
                    _tBPositionX.Text = stValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the y-position value.
        /// </summary>
        public string DialogPosY
        {
            get
            {
                if (_iecTextPosY != null)
                {
                    return _iecTextPosY.Text;
                }
                else
                {
                    return _tBPositionY.Text;
                }
            }
            set
            {
                string stValue = value == null ? string.Empty : value;
                if (_iecTextPosY != null)
                {
                    _iecTextPosY.Text = stValue;
                }
                else
                {
                    _tBPositionY.Text = stValue;
                }
            }
        }

        /// <summary>
        /// Checks one radio button, clears the other two, and enables the X and Y text boxes,
        /// buttons and editors only for SpecificPosition; any value other than Centered or
        /// SpecificPosition is treated as the global setting. It touches _iecTextPosX and
        /// _iecTextPosY, so InitializeIntellisense must have run first.
        /// </summary>
        private void UpdateDialogPositionControls(DialogPositionSetting dialogPosSettingNew)
        {
            // CheckedChanged events raised by the assignments below see this flag and return
            // without re-entering this method.
            _bDuringReload = true;

            if (dialogPosSettingNew == DialogPositionSetting.Centered)
            {
                _rBPositionCentered.Checked = true;
                _rBPositionGlobal.Checked = false;
                _rbPositionXY.Checked = false;
                _tBPositionX.Enabled = false;
                _iecTextPosY.Control.Enabled = false;
                _bPosYInput.Enabled = false;
                _tBPositionY.Enabled = false;
                _iecTextPosX.Control.Enabled = false;
                _bPosXInput.Enabled = false;


            }
            else if (dialogPosSettingNew == DialogPositionSetting.SpecificPosition)
            {
                _rbPositionXY.Checked = true;
                _tBPositionX.Enabled = true;
                _iecTextPosY.Control.Enabled = true;
                _bPosYInput.Enabled = true;
                _tBPositionY.Enabled = true;
                _iecTextPosX.Control.Enabled = true;
                _bPosXInput.Enabled = true;
                _rBPositionCentered.Checked = false;
                _rBPositionGlobal.Checked = false;
            }
            else //use global setting
            {
                _rBPositionGlobal.Checked = true;
                _rBPositionCentered.Checked = false;
                _rbPositionXY.Checked = false;
                _tBPositionX.Enabled = false;
                _iecTextPosY.Control.Enabled = false;
                _bPosYInput.Enabled = false;
                _tBPositionY.Enabled = false;
                _iecTextPosX.Control.Enabled = false;
                _bPosXInput.Enabled = false;
            }

            _bDuringReload = false;
            
        }

        /// <summary>
        /// Centered takes precedence over XY; when neither is checked, including when no position
        /// radio button is checked at all, the global setting is reported.
        /// </summary>
        private DialogPositionSetting GetCurrentDialogPositionSetting()
        {
            if (_rBPositionCentered.Checked)
            {
                return DialogPositionSetting.Centered;
            }
            else if (_rbPositionXY.Checked)
            {
                return DialogPositionSetting.SpecificPosition;
            }
            else //use global setting
            {
                return DialogPositionSetting.UseGlobalSetting;
            }
        }

        /// <summary>
        /// Delegate for the IEC text editor intellisense items callback.
        /// </summary>
        /// <param name="stAccessPath">The access path.</param>
        /// <param name="icons">The icons.</param>
        /// <param name="texts">The texts.</param>
        /// <param name="descriptions">The descriptions.</param>
        /// <param name="bIncludeKeywordsIfAppropriate">if set to <c>true</c> include the keyword if appropriate.</param>
        private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {

            // Uses _nProjectHandle and _gdObject as they are at each call, so every editor follows
            // the latest values from InitializeIntellisense.
            InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath,
                                                                        out icons,
                                                                        out texts,
                                                                        out descriptions,
                                                                        out bIncludeKeywordsIfAppropriate,
                                                                        _nProjectHandle,
                                                                        _gdObject,
                                                                        false,
                                                                        null);
        }

        /// <summary>
        /// Delegate for the IEC text editor intellisense items callback.
        /// </summary>
        /// <param name="stAccessPath">The access path.</param>
        /// <param name="icons">The icons.</param>
        /// <param name="texts">The texts.</param>
        /// <param name="descriptions">The descriptions.</param>
        /// <param name="bIncludeKeywordsIfAppropriate">if set to <c>true</c> include the keyword if appropriate.</param>
        private void EditorIntelliSenseConversionItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
        {

            // Rebuilds the conversion category on each call instead of reusing the one fetched in
            // InitializeIntellisense.
            InputAssistantUtilities.GeneralIntellisenseCallbackHelperForSpecificCategory(stAccessPath,
                                                                                        out icons,
                                                                                        out texts,
                                                                                        out descriptions,
                                                                                        out bIncludeKeywordsIfAppropriate,
                                                                                        _nProjectHandle,
                                                                                        _gdObject,
                                                                                        false,
                                                                                        InputAssistantUtilities.FillConversionCategory(_nProjectHandle, _gdObject));

        }
        #endregion

        /// <summary>
        /// Initialized the bounds
        /// </summary>
        /// <param name="nodeBounds"></param>
        /// <param name="viewBounds"></param>
        public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
        {
            // Places the control at a fixed offset and sizes it and the inner panel from the
            // scaling helper, so the margin given by PANEL_MARGIN surrounds _pnConfiguration.
            Location = new Point(20, 30);
            Size = _scalingInfo.ResultingSize;

            _pnConfiguration.Size = _scalingInfo.ResultingSizeWithoutMargin;
            _pnConfiguration.Location = _scalingInfo.MarginAsLocation;

            BorderStyle = BorderStyle.FixedSingle;
        }

        #region ICategoryFillPositionable

        /// <summary>
        /// Moves the cursor to the control with the given position offset.
        /// </summary>
        /// <param name="lPositionOffset"></param>
        /// <param name="control"></param>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
            // These asserts act only in debug builds; the four editors must exist, so
            // InitializeIntellisense has to be called first.
            System.Diagnostics.Debug.Assert(_iecTextEd != null, "_iecTextEd != null");
            System.Diagnostics.Debug.Assert(_iecTextEdMin != null, "_iecTextEdMin != null");
            System.Diagnostics.Debug.Assert(_iecTextEdMax != null, "_iecTextEdMax != null");
            System.Diagnostics.Debug.Assert(_iecTextEdDialogTitle != null, "_iecTextEdDialogTitle != null");

            int intPositionOffset = 0;
            int intSelectionLength = 0;
            // SplitPosition yields a combined offset and a selection length; the offset holds the
            // field index in its upper 16 bits and the caret in its lower 16. Example: 131079
            // (0x20007) gives field 2 (Max) and caret 7.
            ControlPositionHelper.SplitPosition(lPositionOffset, out intPositionOffset, out intSelectionLength);

            int iFocusFromPositionOffset = 0;

            iFocusFromPositionOffset = (int)((intPositionOffset & 0xFFFF0000) >> 16);
            intPositionOffset = (int)(intPositionOffset & 0x0000FFFF);

            // Remembered so GetPositionOffset can still report this field when none of the editors
            // holds focus at the time it is called.
            _iFocus = iFocusFromPositionOffset;

            // The user control is focused first; an index without a case below, such as 4, leads
            // only to this.
            Focus();

            switch (iFocusFromPositionOffset)
            {
                case 0:
                    _iecTextEd.Select(intPositionOffset, intSelectionLength);
                    _iecTextEd.Control.Focus();
                    break;

                case 1:
                    _iecTextEdMin.Select(intPositionOffset, intSelectionLength);
                    _iecTextEdMin.Control.Focus();
                    break;

                case 2:
                    _iecTextEdMax.Select(intPositionOffset, intSelectionLength);
                    _iecTextEdMax.Control.Focus();
                    break;

                case 3:
                    _iecTextEdDialogTitle.Select(intPositionOffset, intSelectionLength);
                    _iecTextEdDialogTitle.Control.Focus();
                    break;

                case 5:
                    _iecTextPosX.Select(intPositionOffset, intSelectionLength);
                    _iecTextPosX.Control.Focus();
                    break;

                case 6:
                    _iecTextPosY.Select(intPositionOffset, intSelectionLength);
                    _iecTextPosY.Control.Focus();
                    break;
            }
        }

        /// <summary>
        /// Gets the position offset of cursor moved.
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        public long GetPositionOffset(Control control)
        {
            System.Diagnostics.Debug.Assert(_iecTextEd != null, "_iecTextEd != null");
            System.Diagnostics.Debug.Assert(_iecTextEdMin != null, "_iecTextEdMin != null");
            System.Diagnostics.Debug.Assert(_iecTextEdMax != null, "_iecTextEdMax != null");
            System.Diagnostics.Debug.Assert(_iecTextEdDialogTitle != null, "_iecTextEdDialogTitle != null");

            int intPositionOffset = 0;
            int intSelectionLength = 0;

            // Current focus overrides the remembered index; when none of these four editors has
            // focus, the index from the last call is kept.
            if (_iecTextEd.Control.ContainsFocus)
                _iFocus = 0;
            else if (_iecTextEdMin.Control.ContainsFocus)
                _iFocus = 1;
            else if (_iecTextEdMax.Control.ContainsFocus)
                _iFocus = 2;
            else if (_iecTextEdDialogTitle.Control.ContainsFocus)
                _iFocus = 3;


            // For indexes without a case, such as 5 and 6, the position and length stay 0.
            switch (_iFocus)
            {
                case 0:
                    intPositionOffset = _iecTextEd.SelectionStart;
                    intSelectionLength = _iecTextEd.SelectionLength;
                    break;

                case 1:
                    intPositionOffset = _iecTextEdMin.SelectionStart;
                    intSelectionLength = _iecTextEdMin.SelectionLength;
                    break;

                case 2:
                    intPositionOffset = _iecTextEdMax.SelectionStart;
                    intSelectionLength = _iecTextEdMax.SelectionLength;
                    break;

                case 3:
                    intPositionOffset = _iecTextEdDialogTitle.SelectionStart;
                    intSelectionLength = _iecTextEdDialogTitle.SelectionLength;
                    break;
            }

            // A SelectionStart of -1 is reported as caret position 0.
            if (intPositionOffset == -1)
                intPositionOffset = 0;

            // Packs the field index into the upper 16 bits, the inverse of SetPositionOffset:
            // focus 1 with caret 4 gives (1 << 16) + 4 = 65540. The caret must stay below 65536 to
            // keep the index intact.
            int iFocus = _iFocus;
            iFocus <<= 16;
            iFocus += intPositionOffset;

            return ControlPositionHelper.CombinePosition(iFocus, intSelectionLength);
        }

        #endregion

        #region Events

        /// <summary>
        /// Both radio handlers pass the text-variable state, so either change leaves the pair
        /// consistent; setting Checked to the value it already has in UpdateControlStates raises no
        /// further event.
        /// </summary>
        private void _rbUseTextVariable_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates(_rbUseTextVariable.Checked);
        }

        private void _rbUseSpecificVariable_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates(_rbUseTextVariable.Checked);
        }

        /// <summary>
        /// When the text variable is chosen, the variable text box and its button are disabled and
        /// the IEC editor is hidden, then the conversion panel is re-evaluated. It uses _iecTextEd,
        /// so it depends on InitializeIntellisense having run.
        /// </summary>
        private void UpdateControlStates(bool bUseTextVariable)
        {
            _rbUseTextVariable.Checked = bUseTextVariable;
            _rbUseSpecificVariable.Checked = !bUseTextVariable;
            _tbVar.Enabled = !bUseTextVariable;
            _btVar.Enabled = !bUseTextVariable;
            _iecTextEd.Control.Visible = !bUseTextVariable;
            UpdateConversionControl();
        }

        /// <summary>
        /// Two modes: when conversion is unavailable, the panel is hidden once and its space is
        /// removed; otherwise the panel is shown, enabled only for a non-empty specific variable.
        /// </summary>
        private void UpdateConversionControl()
        {
            if (!_bShowConversionControl)
            {
                if (!_bAdjustedConversionControl)
                {
                    _panelConversion.Hide();
                    // Shrinks the group box and splitter by the panel height and moves the format
                    // panel up by the same amount; with a 30-pixel panel, a format panel at Y=80
                    // moves to Y=50.
                    _gbEditVar.Height -= _panelConversion.Height;
                    _splitContVariable.SplitterDistance -= _panelConversion.Height;

                    Rectangle r = _panelFormat.Bounds;
                    r.Y -= _panelConversion.Height;
                    _panelFormat.Bounds = r;
                    _bAdjustedConversionControl = true;
                }
            }
            else
            {
                // This branch can run before InitializeIntellisense has created
                // _iecTextConversion, so that editor is only touched once it exists.
                _panelConversion.Show();

                // Enabled only when the specific-variable radio button is checked and Variable is
                // non-empty; an empty variable or the text-variable option disables the conversion
                // controls and hides its text box.
                bool enable = true;
                if (_rbUseSpecificVariable.Checked)
                {
                    if (string.IsNullOrEmpty(Variable))
                    {
                        enable = false;
                    }
                    else
                    {
                        enable = true;
                    }
                }
                else
                {
                    enable = false;
                }

                if (!enable)
                {
                    _lbConversion.Enabled = false;
                    _tbConversion.Enabled = false;
                    _btConversion.Enabled = false;
                    _tbConversion.Hide();
                }
                else
                {
                    _lbConversion.Enabled = true;
                    _tbConversion.Enabled = true;
                    _btConversion.Enabled = true;
                    _tbConversion.Show();
                }
                // The IEC conversion editor gets the same visibility as the enable state.
                if (_iecTextConversion != null)
                    _iecTextConversion.Control.Visible = enable;

                // Reverses the upward move of the format panel if it was made earlier, and clears
                // the flag so it is reversed only once.
                if (_bAdjustedConversionControl)
                {
                    Rectangle r = _panelFormat.Bounds;
                    r.Y += _panelConversion.Height;
                    _panelFormat.Bounds = r;
                    _bAdjustedConversionControl = false;
                }
            }
        }
        /// <summary>
        /// Public so it can be attached to both the designer text box and the IEC editor's
        /// TextChanged event; each edit of the variable re-evaluates the conversion panel.
        /// </summary>
        public void VariableChanged(object sender, EventArgs e)
        {
            UpdateConversionControl();
        }

        /// <summary>
        /// Reacts only when this button becomes checked and only outside
        /// UpdateDialogPositionControls, so unchecking events and programmatic changes are ignored.
        /// </summary>
        private void _rBPositionGlobal_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                if (_rBPositionGlobal.Checked)
                {
                    UpdateDialogPositionControls(DialogPositionSetting.UseGlobalSetting);
                }
            }
        }

        /// <summary>
        /// Same guard as the global handler, here switching to the centered position and disabling
        /// the X and Y inputs.
        /// </summary>
        private void _rBPositionCentered_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                if (_rBPositionCentered.Checked)
                {
                    UpdateDialogPositionControls(DialogPositionSetting.Centered);
                }
            }
        }

        /// <summary>
        /// Same guard again; checking this button enables the X and Y text boxes, buttons and
        /// editors.
        /// </summary>
        private void _rbPositionXY_CheckedChanged(object sender, EventArgs e)
        {
            if (!_bDuringReload)
            {
                if (_rbPositionXY.Checked)
                {
                    UpdateDialogPositionControls(DialogPositionSetting.SpecificPosition);
                }
            }
        }

        #endregion
    }
}
