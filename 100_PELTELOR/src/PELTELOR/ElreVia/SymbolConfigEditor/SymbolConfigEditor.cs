/*
 * Hosts the editor for a symbol configuration object. Two tree models feed a tree table view where
 * symbols are ticked for export: one model for POU signatures and one for types. Toolbar and
 * settings menu items switch per-object options. All reads and writes go through one cached meta
 * object, fetched for reading or modifying from the object manager, or from a parent editor when
 * this instance is nested. Every option change takes the same path: compare with the stored value,
 * build an undo action, Redo it, record it in the POU model's undo manager, then Save(true).
 * Warning panels are recounted on Application.Idle whenever a dirty flag is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Common;
using System.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Collections;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using System.Text;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SymbolConfigObject;

namespace PELTELOR.ElreVia.SymbolConfigEditor
{
    /// <summary>
    /// Editor view for one symbol configuration object in one project. Equals and GetHashCode use
    /// only the project handle and object GUID, so two instances on the same object compare equal.
    /// </summary>
    [TypeGuid("{51C1A7B8-ABB5-4EF6-815A-11F97496307F}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_symbolconfiguration.htm")]
    //Use the help id of the Project "SymbolConfiguration" because the editor is opened out of this object.
    [AssociatedOnlineHelpTopic("ELREVIA.chm::/core_symbolconfigeditor_editor_home.htm")]
    public class SymbolConfigEditor : UserControl, IEditor, IEditorView, IView
    {
        /// <summary>
        /// Key that FileDialogHelper uses to restore and store the XSD save dialog's state between
        /// uses of the schema export.
        /// </summary>
        static readonly Guid STATE_GUID = new Guid("{51C1A7B8-ABB5-4EF6-815A-11F97496307F}");

        /// <summary>
        /// Looked up in the command manager. When the command exists, the sync-with-IEC-tasks menu
        /// item is shown, and clicking it runs the command in batch mode.
        /// </summary>
        static readonly Guid PROPERTIES_COMMAND_GUID = new Guid("{748E63E2-68E6-4364-B7DC-8C09A4891A15}");
        /// <summary>
        /// Third batch argument for that command, after the project handle and the device GUID.
        /// </summary>
        static readonly string PROPERTIES_DEVICE_EDITOR_NAME = "DevicePropertiesEditor";

        /// <summary>
        /// Project handle and object GUID identify the edited object. SetObject assigns them, or
        /// Initialize takes them from the type tree model's meta object.
        /// </summary>
        int _nProjectHandle;
        Guid _objectGuid;
        /// <summary>
        /// Cached meta object, either read-only or modifiable (IsToModify). Save, Reload and
        /// SetObject reset it to null, so the next access fetches it again.
        /// </summary>
        IMetaObject _metaObject;
        /// <summary>
        /// Model behind the tree table view. A top-level editor creates a SymbolConfigPouTreeModel
        /// here; a nested editor receives its model through Initialize.
        /// </summary>
        SymbolConfigEditorBaseModel _pouModel;
        SymbolConfigTypeTreeModel _typeModel;
        /// <summary>
        /// Set once models are attached, so InitializeIfNecessary neither creates nor subscribes
        /// them a second time.
        /// </summary>
        bool _bInitialized;
        /// <summary>
        /// Dirty flag read by the idle handler. It is set when the model changes or its up-to-date
        /// state flips, and cleared after the warning panels are recomputed.
        /// </summary>
        bool _bUpdatePouModelMessages;
        /// <summary>
        /// Non-null marks a nested editor. OnLoad then hides the toolbar and hints, and the shared
        /// options event is neither hooked nor unhooked.
        /// </summary>
        internal SymbolConfigVariableTreeTableNode ParentVariableNode;
        /// <summary>
        /// Non-null sends reads, modifications and saves through the parent editor. It also
        /// suppresses the warning panels and the type model reload.
        /// </summary>
        SymbolConfigEditor _parentEditor;
        /// <summary>
        /// Last exception from GetObjectToModify, kept so the not-writeable panel's button can show
        /// its full details later.
        /// </summary>
        Exception _objectModifyException;

        /// <summary>
        /// Builds the designer controls only. The models are created later, by
        /// InitializeIfNecessary or Initialize.
        /// </summary>
        public SymbolConfigEditor()
        {
            InitializeComponent();
            _topToolStrip.Renderer = new ProfessionalToolStripRenderer();
        }

        /// <summary>
        /// Keeps the POU model in line when one of the three shared view flags changes elsewhere;
        /// other property names are ignored. RefreshViewButtons then sets the menu items' Checked,
        /// which raises their CheckedChanged handlers, and those write the same values back to the
        /// options.
        /// </summary>
        void OptionsHelper_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(@"ShowAll") || e.PropertyName.Equals(@"ShowLibraries") || e.PropertyName.Equals(@"ShowAttributeExported"))
            {
                _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll, OptionsHelper.ShowAttributeExported);
                RefreshViewButtons();
            }
        }

        /// <summary>
        /// Registered only by InitializeIfNecessary, where this editor created both models, so it
        /// disposes them. It also removes the global subscriptions made in OnLoad and
        /// InitializeIfNecessary. The idle subscription is removed by the idle handler itself on
        /// its next run.
        /// </summary>
        void SymbolConfigEditor_Disposed(object sender, EventArgs e)
        {
            _pouModel.Dispose();
            _typeModel.Dispose();

            if (ParentVariableNode == null)
            {
                OptionsHelper.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OptionsHelper_PropertyChanged);
            }

            APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= CompilerVersionMgrCompilerVersionChanged;
        }

        /// <summary>
        /// Several settings items depend on the compiler version, so all their states are
        /// recomputed when it changes.
        /// </summary>
        private void CompilerVersionMgrCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
        {
            UpdateOptionValues();
        }

        /// <summary>
        /// Shows the refresh hint while the language model is outdated; its details button is
        /// visible only when a meta object is cached. The warning panels also depend on being up to
        /// date, so the dirty flag is set for the idle pass.
        /// </summary>
        void ModelUpToDateChanged(bool bUpToDate)
        {
            if (bUpToDate)
            {
                _lblRefreshHint.Hide();
            }
            else
            {
                _lblRefreshHint.Show();
                _lblRefreshHintDetailsButton.Visible = _metaObject != null;
            }
             
            _bUpdatePouModelMessages = true;
            PerformLayout();
        }

        /// <summary>
        /// A null or empty message hides the label. Otherwise the text goes into both the label and
        /// its tooltip, so a message longer than the label can still be read in full.
        /// </summary>
        void ModelCompileContextErrorMessageChanged(string stErrorMessage)
        {
            _compileContextErrorMessageLabel.Text = stErrorMessage ?? "";
            _toolTipProvider.SetToolTip(_compileContextErrorMessageLabel, stErrorMessage ?? "");

            if (string.IsNullOrEmpty(stErrorMessage))
                _compileContextErrorMessageLabel.Hide();
            else
                _compileContextErrorMessageLabel.Show();

            PerformLayout();
        }

        /// <summary>
        /// This is the nested-editor setup. It marks the editor initialized first, so
        /// InitializeIfNecessary in OnLoad does not create models of its own. Its Disposed
        /// handler only unhooks the compiler version event, so passed-in models are not disposed
        /// by this editor.
        /// </summary>
        internal void Initialize(SymbolConfigTypeEditorModel model, SymbolConfigTypeTreeModel typeTreeModel, SymbolConfigEditor parentEditor)
        {
            _bInitialized = true;
            // Unhooks the compiler version event that OnLoad subscribes.
            // SymbolConfigEditor_Disposed is not registered on this path, so it would not do it.
            Disposed += (s, e) => APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= CompilerVersionMgrCompilerVersionChanged;
            _parentEditor = parentEditor;
            _pouModel = model;
            _treeTableView.Model = _pouModel;
            _typeModel = typeTreeModel;
            _pouModel.UpToDateChanged += ModelUpToDateChanged;
            _pouModel.CompileContextErrorMessageChanged += ModelCompileContextErrorMessageChanged;
            _nProjectHandle = typeTreeModel.MetaObject.ProjectHandle;
            _objectGuid = typeTreeModel.MetaObject.ObjectGuid;
            // With _parentEditor set and nothing cached yet, this adopts the parent's meta object.
            GetObjectToRead();
            UpdateVisibility();
        }

        /// <summary>
        /// Order matters: subscribe to compiler version changes, make sure models exist, apply show
        /// flags and hide panels for nested or top-level mode, and only then fill the settings menu
        /// from the object.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skips every environment access when the control is hosted by the designer.
            if (DesignMode)
                return;

            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += CompilerVersionMgrCompilerVersionChanged;

            InitializeIfNecessary();

            SuspendLayout();
            // A top-level editor takes the POU view flags from the shared options, while the type
            // model always shows everything. BeginUpdate and EndUpdate batch the tree refresh that
            // the flag change triggers.
            if (ParentVariableNode == null)
            {
                _treeTableView.BeginUpdate();
                _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll, OptionsHelper.ShowAttributeExported);
                _typeModel.SetShowFlags(true, true, true);
                RefreshViewButtons();
                _lblRefreshHint.Visible = !_pouModel.LanguageModelUpToDate;
                _treeTableView.EndUpdate();
            }
            else
            {
                // A nested editor shows every symbol and hides the toolbar together with every
                // hint and command on it.
                _pouModel.SetShowFlags(true, true, true);
                _typeModel.SetShowFlags(true, true, true);
                _viewToolStripButton.Visible = false;
                _compileContextErrorMessageLabel.Visible = false;
                _toolTipProvider.SetToolTip(_compileContextErrorMessageLabel, "");
                _lblDownloadHint.Visible = false;
                _settingsToolStripDropDownButton1.Visible = false;
                _downloadToolStripButton.Visible = false;
                _lblRefreshHint.Visible = false;
                _topToolStrip.Visible = false;
            }

            // All warning panels start hidden. The idle handler shows them later when their
            // conditions hold, and GetObjectToModify shows the not-writeable panel.
            _lblSymbolConfigObjectNotWriteable.Visible = false;
            _lblUpdatedLibrariesMessage.Visible = false;
            _lblDisappearedSignaturesMessage.Visible = false;
            _unusedIosPanel.Visible = false;
            _unusedVariablesPanel.Visible = false;

            // The hosted ComboBox displays each calculator description's Name and widens its
            // drop-down to fit the entries.
            var combobox = this._layoutCalculatorComboBox.ComboBox;
            if (combobox != null)
            {
                combobox.DisplayMember = nameof(IClientSideLayoutCalculatorDescription.Name);
                ComboBoxHelper.SetDropdownWithAutoAdjustment(combobox, dropDownWidthAsPreferredWidth: true);
            }

            // Filling the settings menu inside the suspended layout means its visibility changes
            // are laid out once, in ResumeLayout.
            UpdateOptionValues();

            ResumeLayout();
        }

        /// <summary>
        /// Reads the object for reading. Sets visibility, checked and enabled state of each
        /// settings item from the interfaces the object implements and from the compiler version.
        /// Setting Checked here raises the items' CheckedChanged handlers; those compare against
        /// the stored value and return early when they match, so a refresh normally records no undo
        /// action.
        /// </summary>
        internal void UpdateOptionValues()
        {
            // Each cast starts from the previous result, so one missing interface nulls every
            // later one. Example: an object implementing 5 and 8 but not 6 also leaves 8, 9, 10
            // and 13 null.
            var cfgObject = GetSymbolConfigObject(false) as ISymbolConfigObject5;
            var iSymbolConfigObject6 = cfgObject as ISymbolConfigObject6;
            var iSymbolConfigObject8 = iSymbolConfigObject6 as ISymbolConfigObject8;
            var iSymbolConfigObject9 = iSymbolConfigObject8 as ISymbolConfigObject9;
            var iSymbolConfigObject10 = iSymbolConfigObject9 as ISymbolConfigObject10;
            var iSymbolConfigObject13 = iSymbolConfigObject10 as ISymbolConfigObject13;


            // Defaults used when version 13 is absent. Transports are UsePortOrDefault and feature
            // flags None, so the OPC UA item appears whenever version 6 is present.
            var supportedTransports = SymbolConfigOpcUaTargetSetting.UsePortOrDefault;
            var supportedFeatureFlags = SymbolConfigOpcUaTargetSetting.None;

            iSymbolConfigObject13?.GetOpcUaTargetSettings(out supportedTransports, out supportedFeatureFlags);

            _includeCommentsDuringExportToolStripMenuItem.Visible = cfgObject != null;
            if (cfgObject != null)
                _includeCommentsDuringExportToolStripMenuItem.Checked = cfgObject.ExportCommentsInXML;

            // None hides the OPC UA item. AlwaysUse shows it checked and disabled. Any other value
            // mirrors SupportOPCUA and stays editable. With AlwaysUse and SupportOPCUA false,
            // setting Checked here makes the CheckedChanged handler store SupportOPCUA as true.
            if (iSymbolConfigObject6 != null && supportedTransports != SymbolConfigOpcUaTargetSetting.None)
            {
                _supportOPCUAMenuItem.Visible = true;
                _supportOPCUAMenuItem.Checked = iSymbolConfigObject6.SupportOPCUA || supportedTransports == SymbolConfigOpcUaTargetSetting.AlwaysUse;
                _supportOPCUAMenuItem.Enabled = supportedTransports != SymbolConfigOpcUaTargetSetting.AlwaysUse;
            }
            else
            {
                _supportOPCUAMenuItem.Visible = false;
                _supportOPCUAMenuItem.Checked = false;
                _supportOPCUAMenuItem.Enabled = false;
            }

            // Only calculators whose CheckAvailability returns null are listed. The stored
            // calculator is then selected; SelectCalculator adds it back if it was filtered out,
            // either as a known description or as an unknown entry. With a single entry the box is
            // disabled.
            _layoutCalculatorComboBox.Visible = iSymbolConfigObject8 != null;
            if (iSymbolConfigObject8 != null)
            {
                var knownCalculators = iSymbolConfigObject8.KnownClientSideLayoutCalculators;

                _layoutCalculatorComboBox.BeginUpdate();
                try
                {
                    _layoutCalculatorComboBox.Items.Clear();
                    
                    foreach (var descr in knownCalculators)
                    {
                        if (descr.CheckAvailability(iSymbolConfigObject8, _metaObject) == null)
                        {
                            _layoutCalculatorComboBox.Items.Add(descr);
                        }
                    }

                    SelectCalculator(iSymbolConfigObject8.ClientSideLayoutCalculator);
                    _layoutCalculatorComboBox.Enabled = _layoutCalculatorComboBox.Items.Count > 1;
                }
                finally
                {
                    _layoutCalculatorComboBox.EndUpdate();
                }
            }

            _enableDirectIOAccessToolStripMenuItem.Visible = iSymbolConfigObject9 != null;
            if (iSymbolConfigObject9 != null)
            {
                // Enabled when nothing blocks direct I/O access, or when the setting is already
                // on, so an active setting can still be switched off.
                var obstacles = iSymbolConfigObject9.CheckEffectiveDirectIoAccess();
                _enableDirectIOAccessToolStripMenuItem.Enabled = obstacles == DirectIoAccessObstacles.None || iSymbolConfigObject9.EnableDirectIoAccessSetting;
                _enableDirectIOAccessToolStripMenuItem.Checked = iSymbolConfigObject9.EnableDirectIoAccessSetting;
            }

            // Call support needs version 13, an object not generated as a separate application,
            // and a compiler at least as new as the one checked here.
            var isIec = iSymbolConfigObject13 != null
                && !iSymbolConfigObject13.GenerateAsSeparateApplication
                // Symbol config compiler is 3.5.11 or later
                && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 11, 0);

            // Version 10 exposes the effective content flags behind the node flags, call execution
            // and call information items.
            if (iSymbolConfigObject10 != null)
            {
                var flags = iSymbolConfigObject10.EffectiveContentFeatureFlags;

                // Symbol config compiler is 3.5.8.30 or later
                _includeNodeFlagsInXMLToolStripMenuItem.Enabled = APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 30);
                _includeNodeFlagsInXMLToolStripMenuItem.Checked = flags.HasFlag(SymbolConfigContentFeatureFlags.UseConfigurableNodeFlags);

                // Three cases for call execution. In IEC mode with target feature flags AlwaysUse,
                // it is shown checked and locked. With None, it is hidden and off. Otherwise it
                // mirrors SupportCalls and is editable when already on, or in IEC mode with OPC UA
                // checked. Example: flag off, isIec true, OPC UA checked gives Enabled true.
                if (isIec && supportedFeatureFlags == SymbolConfigOpcUaTargetSetting.AlwaysUse)
                {
                    _supportCallExecutionToolStripMenuItem.Checked = true;
                    _supportCallExecutionToolStripMenuItem.Enabled = false;
                    _supportCallExecutionToolStripMenuItem.Visible = true;
                }
                else if (supportedFeatureFlags == SymbolConfigOpcUaTargetSetting.None)
                {
                    _supportCallExecutionToolStripMenuItem.Checked = false;
                    _supportCallExecutionToolStripMenuItem.Enabled = false;
                    _supportCallExecutionToolStripMenuItem.Visible = false;
                }
                else
                {
                    _supportCallExecutionToolStripMenuItem.Checked = flags.HasFlag(SymbolConfigContentFeatureFlags.SupportCalls);
                    _supportCallExecutionToolStripMenuItem.Enabled = _supportCallExecutionToolStripMenuItem.Checked || (isIec && _supportOPCUAMenuItem.Checked);
                    _supportCallExecutionToolStripMenuItem.Visible = true;
                }
                // Call information in XML mirrors FullCoverBitMask. It is editable when already
                // set, or in IEC mode with call execution checked.
                _includeCallInformationInXMLToolStripMenuItem.Checked = flags.HasFlag(SymbolConfigContentFeatureFlags.FullCoverBitMask);
                _includeCallInformationInXMLToolStripMenuItem.Enabled = _includeCallInformationInXMLToolStripMenuItem.Checked || (isIec && _supportCallExecutionToolStripMenuItem.Checked);
                // The call execution item's final visibility is decided here from isIec and the
                // feature flags, replacing what the branches above set. Example: AlwaysUse with
                // isIec false ends up hidden.
                _supportCallExecutionToolStripMenuItem.Visible = isIec && supportedFeatureFlags != SymbolConfigOpcUaTargetSetting.None;
                _includeCallInformationInXMLToolStripMenuItem.Visible = true;
            }
            else
            {
                // Without version 10 all three items are hidden. The comments-and-attributes item
                // stays visible but is disabled on the next line.
                _includeNodeFlagsInXMLToolStripMenuItem.Visible = false;
                _supportCallExecutionToolStripMenuItem.Visible = false;
                _includeCallInformationInXMLToolStripMenuItem.Visible = false;
            }
            _configureCommentsAndAttributesToolStripMenuItem.Enabled = iSymbolConfigObject10 != null;
        }

        /// <summary>
        /// Creates and wires the models for a top-level editor; it does nothing after Initialize or
        /// a previous call. The POU model reuses the type model's namespace helper cache, so both
        /// resolve names against the same cache.
        /// </summary>
        void InitializeIfNecessary()
        {
            if (!_bInitialized)
            {
                _typeModel = new SymbolConfigTypeTreeModel(this);
                _pouModel = new SymbolConfigPouTreeModel(this, _treeTableView);
                _pouModel.NsHelperCache = _typeModel.NsHelperCache;
                // A change, removal or structure change only marks the panels dirty. The actual
                // recount waits for the next idle, so a burst of events costs one recount.
                _pouModel.Changed += _pouModel_Changed;
                _pouModel.Removed += _pouModel_Changed;
                _pouModel.StructureChanged += _pouModel_Changed;
                _treeTableView.Model = _pouModel;
                // Only this path disposes the models, because here the editor created them.
                Disposed += SymbolConfigEditor_Disposed;
                _pouModel.UpToDateChanged += ModelUpToDateChanged;
                _pouModel.CompileContextErrorMessageChanged += ModelCompileContextErrorMessageChanged;

                if (ParentVariableNode == null)
                {
                    OptionsHelper.PropertyChanged += OptionsHelper_PropertyChanged;
                }

                // Runs on every idle. The handler detaches itself once the control is disposed.
                Application.Idle += UpdatePouModelMessagesIfNeeded;
                _bInitialized = true;
            }
        }

        void _pouModel_Changed(object sender, TreeTableModelEventArgs e)
        {
            _bUpdatePouModelMessages = true;
        }

        /// <summary>
        /// Recomputes the four warning panels when the dirty flag is set. Each panel is shown only
        /// for a top-level editor whose language model is up to date and whose count is positive;
        /// the count is formatted into the panel text.
        /// </summary>
        void UpdatePouModelMessagesIfNeeded(object sender, EventArgs e)
        {
            // Application.Idle is static, so the subscription must be removed here; otherwise the
            // disposed control stays referenced and keeps being called.
            if (IsDisposed || Disposing)
            {
                Application.Idle -= UpdatePouModelMessagesIfNeeded;
                return;
            }

            //Suppress updating while parent form is disposing or is not running 
            if (!IsHandleCreated)
            {
                return;
            }

            if (_bUpdatePouModelMessages)
            {
                var bLanguageModelUpToDate = _pouModel.LanguageModelUpToDate;

                {
                    // The disappeared and outdated-library counts add the POU and type models.
                    // Example: 2 POU nodes and 1 type node put 3 into the message.
                    int nNodeDisappearsCount = _pouModel.NodesNotPresentInCompileContext.Count + _typeModel.NodesNotPresentInCompileContext.Count;
                    if (bLanguageModelUpToDate && _parentEditor == null && nNodeDisappearsCount > 0)
                    {
                        _lblDisappearedSignaturesMessage.Visible = true;
                        _lblDisappearedSignaturesText.Text = string.Format(Strings.SignaturesNotPresentInCompileContextMessageX0, nNodeDisappearsCount);
                    }
                    else
                    {
                        _lblDisappearedSignaturesMessage.Visible = false;
                    }
                }

                {
                    int nChangedLibraryCount = _pouModel.NodesWithChangedLibraryPath.Count + _typeModel.NodesWithChangedLibraryPath.Count;
                    if (bLanguageModelUpToDate && _parentEditor == null && nChangedLibraryCount > 0)
                    {
                        _lblUpdatedLibrariesMessage.Visible = true;
                        _lblUpdatedLibrariesText.Text = string.Format(Strings.SignaturesWithOutdatedLibraryVersionsMessageX0, nChangedLibraryCount);
                    }
                    else
                    {
                        _lblUpdatedLibrariesMessage.Visible = false;
                    }
                }

                {
                    // The unused variable and unused I/O counts come from the POU model only.
                    if (bLanguageModelUpToDate && _parentEditor == null && _pouModel.NodesWithUnusedNormalVariables.Count > 0)
                    {
                        _unusedVariablesPanel.Visible = true;
                        _unusedVariablesLabel.Text = string.Format(Strings.UnusedVariablesMessageX0, _pouModel.NodesWithUnusedNormalVariables.Count);
                    }
                    else
                    {
                        _unusedVariablesPanel.Visible = false;
                    }
                }

                {
                    if (bLanguageModelUpToDate && _parentEditor == null && _pouModel.NodesWithUnusedIOs.Count > 0)
                    {
                        _unusedIosPanel.Visible = true;
                        _unusedIosLabel.Text = string.Format(Strings.UnusedIoVariablesMessageX0, _pouModel.NodesWithUnusedIOs.Count);
                    }
                    else
                    {
                        _unusedIosPanel.Visible = false;
                    }
                }

                // The flag is cleared even if panels were hidden because the model was outdated.
                // ModelUpToDateChanged sets it again when the state flips, so the panels reappear
                // once the model is current.
                _bUpdatePouModelMessages = false;
            }
        }

        #region IEditor Members

        /// <summary>
        /// The IEditor position members below do nothing: selection is reported as position 0 with
        /// length 0, and all positions compare equal.
        /// </summary>
        public IEditor Editor
        {
            get { return this; }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = 0;
            nLength = 0;
        }

        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }

        #endregion

        #region IView Members

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// No extra panes; the control itself is the whole view.
        /// </summary>
        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// Prefers the object's localized display name and falls back to the name from the object
        /// stub. Reading the caption can fetch and cache the meta object through GetObjectToRead.
        /// </summary>
        public string Caption
        {
            get
            {
                if (DesignMode)
                {
                    return @"SymbolConfigEditor";
                }

                if (_objectGuid != Guid.Empty)
                {
                    IHasLocalizedDisplayName loc = GetObjectToRead().Object as IHasLocalizedDisplayName;
                    if (loc != null)
                        return loc.LocalizedDisplayName;
                }

                return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
            }
        }

        public string Description
        {
            get
            {
                if (DesignMode)
                {
                    return @"SymbolConfigEditor";
                }
                return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return CommonIcons.SmallSymbolConfigIcon; }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return CommonIcons.LargeSymbolConfigIcon; }
        }

        /// <summary>
        /// Only undo and redo are supported. Both use the POU model's undo manager, which also
        /// records every option change made in this editor.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid.Equals(Common.GUID_EDITUNDO))
                return _pouModel.UndoManager.CanUndo;
            if (commandGuid.Equals(Common.GUID_EDITREDO))
                return _pouModel.UndoManager.CanRedo;
            return false;
        }

        /// <summary>
        /// A GUID matches at most one branch, so at most one of Undo or Redo runs.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid.Equals(Common.GUID_EDITUNDO))
                _pouModel.UndoManager.Undo();
            if (commandGuid.Equals(Common.GUID_EDITREDO))
                _pouModel.UndoManager.Redo();
        }

        #endregion

        #region IReadableObject Members

        /// <summary>
        /// Opens only as a document window.
        /// </summary>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <summary>
        /// Switches to another object. It clears both models and the cached meta object, then loads
        /// the new object for reading and updates the toolbar. InitializeIfNecessary runs first, so
        /// this works before OnLoad has created the models.
        /// </summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            InitializeIfNecessary();
            _metaObject = null;
            _pouModel.Clear();
            _typeModel.Clear();
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            GetObjectToRead();
            UpdateVisibility();
        }

        /// <summary>
        /// Drops the cached object and reloads the models inside one tree update, then refreshes
        /// the settings menu. A nested editor reloads only its POU model and leaves the type model
        /// untouched.
        /// </summary>
        public void Reload()
        {
            _metaObject = null;
            try
            {
                _treeTableView.BeginUpdate();

                if (_parentEditor == null)
                {
                    _typeModel.Reload();
                }

                _pouModel.Reload();
                UpdateOptionValues();
            }
            finally
            {
                _treeTableView.EndUpdate();
            }
        }

        /// <summary>
        /// A nested editor forwards the save to its parent and drops its own cached reference. A
        /// top-level editor saves only when it holds a modifiable object. With bCommit, the
        /// selected signatures and types are cleared and rewritten from the two models before the
        /// object manager stores the object. The cache is cleared afterwards, so the next access
        /// fetches a fresh copy.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_parentEditor != null)
            {
                _parentEditor.Save(bCommit);
                _metaObject = null;
                return;
            }

            if (_metaObject != null && _metaObject.IsToModify)
            {
                if (bCommit)
                {
                    var symbolConfigObject = (ISymbolConfigObject) _metaObject.Object;
                    symbolConfigObject.SelectedSignatures.Clear();
                    symbolConfigObject.SelectedTypes.Clear();
                    _pouModel.WriteTo(symbolConfigObject.SelectedSignatures, symbolConfigObject);
                    _typeModel.WriteTo(symbolConfigObject.SelectedTypes, symbolConfigObject);
                }

                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                _metaObject = null;
            }
        }

        /// <summary>
        /// Returns the cached object, or fetches a read-only one (from the parent when nested). A
        /// modifiable object that is already cached is returned as it is.
        /// </summary>
        public IMetaObject GetObjectToRead()
        {
            if (_metaObject == null)
            {
                if (_parentEditor != null)
                {
                    _metaObject = _parentEditor.GetObjectToRead();
                }
                else
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
                }

                Debug.Assert(_metaObject != null);
                // Toolbar items depend on the object's interfaces, so visibility is refreshed
                // whenever a new object is fetched.
                UpdateVisibility();
            }

            return _metaObject;
        }

        /// <summary>
        /// Upgrades the cache to a modifiable object when it is empty or read-only. On failure the
        /// exception is kept, the not-writeable panel shows its message, and null is returned;
        /// callers such as the mouse handler stop when they get null.
        /// </summary>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                if (_metaObject == null || !_metaObject.IsToModify)
                {
                    if (_parentEditor != null)
                    {
                        _metaObject = _parentEditor.GetObjectToModify();
                    }
                    else
                    {
                        _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                    }

                    Debug.Assert(_metaObject != null);
                    UpdateVisibility();
                    _lblSymbolConfigObjectNotWriteable.Visible = false;
                }

                return _metaObject;
            }
            catch (Exception e)
            {
                _objectModifyException = e;
                _lblSymbolConfigObjectNotWriteableText.Text = string.Format(
                    Strings.SymbolConfigObjectNotWriteableX0, e.Message);
                _lblSymbolConfigObjectNotWriteable.Visible = true;

                return null;
            }
        }

        /// <summary>
        /// Equal when both editors edit the same object in the same project, matching GetHashCode
        /// below.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as SymbolConfigEditor;
            return other != null 
                && _nProjectHandle == other._nProjectHandle 
                && _objectGuid == other._objectGuid;
        }

        /// <summary>
        /// XOR of the handle and GUID hashes, consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Shows the download button only for configurations not within an application. The
        /// download hint appears when the toolbar is visible but the button is not. With no cached
        /// object, the hint is shown and every object-dependent item is hidden.
        /// </summary>
        void UpdateVisibility()
        {
            if (_metaObject != null)
            {
                var configObject = _metaObject.Object as ISymbolConfigObject3;
                _downloadToolStripButton.Visible = configObject != null && !configObject.SymbolConfigWithinApplication;
                _lblDownloadHint.Visible = _topToolStrip.Visible && !_downloadToolStripButton.Visible;

                var iSymbolConfigObject8 = configObject as ISymbolConfigObject8;
                var iSymbolConfigObject9 = iSymbolConfigObject8 as ISymbolConfigObject9;

                // Re-checks the selected calculator against the current object. A non-null error
                // shows the warning label with that message as text and tooltip.
                if (iSymbolConfigObject8 != null && _layoutCalculatorComboBox.SelectedItem is IClientSideLayoutCalculatorDescription current)
                {
                    var error = current.CheckAvailability(iSymbolConfigObject8, _metaObject);
                    _unknownLayoutCalculatorLabel.Visible = error != null;
                    if (error != null)
                    {
                        _unknownLayoutCalculatorLabel.Text = error.Message;
                        _toolTipProvider.SetToolTip(_unknownLayoutCalculatorLabel, error.Message);
                    }
                    else
                    {
                        _toolTipProvider.SetToolTip(_unknownLayoutCalculatorLabel, "");
                    }
                }
                else
                {
                    _unknownLayoutCalculatorLabel.Visible = false;
                }

                _directIoAccessIsEnabledInfoLabel.Visible = iSymbolConfigObject9 != null && iSymbolConfigObject9.EnableDirectIoAccessSetting;

                var iSymbolConfigObject12 = iSymbolConfigObject9 as ISymbolConfigObject12;
                _libraryInDeviceAppToolStripMenuItem.Visible = iSymbolConfigObject12 != null && iSymbolConfigObject12.IsBelowDeviceApplication;
            }
            else
            {
                _lblDownloadHint.Visible = true;
                _downloadToolStripButton.Visible = false;
                _unknownLayoutCalculatorLabel.Visible = false;
                _directIoAccessIsEnabledInfoLabel.Visible = false;
                _libraryInDeviceAppToolStripMenuItem.Visible = false;
            }

            // Independent of the object: the item shows only while the properties command is
            // registered.
            _configureSyncWithIecTasksToolStripItem.Visible = APEnvironment.Engine.CommandManager.GetCommand(PROPERTIES_COMMAND_GUID) != null;

            PerformLayout();
        }

        /// <summary>
        /// Returns null when no object can be obtained. In modify mode this also means the
        /// not-writeable panel is now showing.
        /// </summary>
        internal ISymbolConfigObject GetSymbolConfigObject(bool bToModify)
        {
            var metaObject = bToModify ? GetObjectToModify() : GetObjectToRead();
            if (metaObject == null)
            {
                return null;
            }
            return (ISymbolConfigObject)metaObject.Object;
        }

        /// <summary>
        /// Downloads the configuration application. The parent application must be logged in and
        /// report up to date. If the configuration itself does not report up to date, it logs in
        /// when needed, downloads, and logs out again; otherwise the user is told nothing changed.
        /// Any exception becomes one generic prompt.
        /// </summary>
        void _bDownloadConfig_Click(object sender, EventArgs e)
        {
            try
            {
                var onlineAppObj = (IOnlineApplicationObject2)this.GetObjectToRead().Object;

                IOnlineApplication parentApp = APEnvironment.OnlineMgr.GetApplication(
                    onlineAppObj.ParentApplicationGuid);
                if (parentApp == null || !parentApp.IsLoggedIn)
                {
                    APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_AppNotOnline);
                    return;
                }

                bool bIsUpToDate;
                if (!APEnvironment.LanguageModelMgr.IsUpToDate(onlineAppObj.ParentApplicationGuid, out bIsUpToDate))
                {
                    APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_AppNotUpToDate);
                    return;
                }

                if (!APEnvironment.LanguageModelMgr.IsUpToDate(_objectGuid, out bIsUpToDate))
                {
                    GetSymbolConfigObject(false);
                    IOnlineApplication configApp = APEnvironment.OnlineMgr.GetApplication(_objectGuid);

                    if (configApp != null)
                    {
                        // Logs out afterwards only if this method did the login, so an existing
                        // session stays as it was.
                        bool bLogoutAfterwards = false;
                        if (!configApp.IsLoggedIn)
                        {
                            configApp.Login(false);
                            bLogoutAfterwards = true;
                        }

                        configApp.Download(false);

                        if (bLogoutAfterwards)
                        {
                            configApp.Logout();
                        }
                    }
                }
                else
                {
                    APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_SymbolConfigNoChange);
                }
            }
            catch (Exception)
            {
                APEnvironment.Engine.MessageService.Prompt(Strings.ErrText_Exception);
            }
        }

        /// <summary>
        /// Refreshing in UpdateOptionValues also raises this event. When the item already matches
        /// the stored value, nothing is recorded or saved.
        /// </summary>
        void _cbEnableCommentsInXML_CheckedChanged(object sender, EventArgs e)
        {
            bool bOldValue = false;
            var symbolConfigObject = GetSymbolConfigObject(false) as ISymbolConfigObject5;
            if (symbolConfigObject != null)
            {
                bOldValue = symbolConfigObject.ExportCommentsInXML;
            }

            bool bNewValue = _includeCommentsDuringExportToolStripMenuItem.Checked;
            if (bNewValue == bOldValue)
                return;

            // Redo applies the change, AddAction makes it undoable, and Save(true) commits it. The
            // option handlers below use the same sequence.
            var undoAction = new PerformSetExportXmlCommentsOperation(this, bNewValue, bOldValue);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                this.Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Sets the three view items from the model's flags. Setting Checked raises their
        /// CheckedChanged handlers, which write the same values back to the shared options.
        /// </summary>
        void RefreshViewButtons()
        {
            _showUnconfiguredFromProjectToolStripButton.Checked = _pouModel.ShowUnusedFromProject;
            _showWithLibsToolStripMenuItem.Checked = _pouModel.ShowUnusedFromLibs;
            _symbolsExportedViaAttributeToolStripMenuItem.Checked = _pouModel.ShowAttributeExported;
        }

        /// <summary>
        /// Handles left clicks on a row's checkbox area and on the type info column. Nothing
        /// happens while the language model is outdated or when the click does not hit a symbol
        /// node.
        /// </summary>
        void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
                return;

            if (!_pouModel.LanguageModelUpToDate) return;

            var ttvNode = _treeTableView.GetNodeAt(e.X, e.Y);
            var pmNode = _treeTableView.GetModelNode(ttvNode) as AbstractSymbolConfigTreeTableNode;

            if (pmNode == null) return;

            if (pmNode.CheckBoxEnabled)
            {
                // The checkbox is taken as the first 20 pixels of the first column's content.
                // Example: content starting at X=40 accepts clicks with X from 40 to 59.
                var bounds = ttvNode.GetBounds(0, CellBoundsPortion.ContentBounds);
                var chkBounds = new Rectangle(bounds.X, bounds.Y, 20, bounds.Height);
                if (chkBounds.Contains(e.X, e.Y))
                {
                    try
                    {
                        _treeTableView.BeginUpdate();
                        Cursor = Cursors.WaitCursor;

                        // A read-only object stops the click here. The finally block still
                        // restores the cursor and ends the update.
                        if (GetObjectToModify() == null)
                            return;

                        // The clicked node decides the new state. If that node is part of the
                        // selection, every selected symbol node gets the state in one action;
                        // otherwise only the clicked node does.
                        var newState = pmNode.HandleCheckBoxClick();
                        var nodesToChange = new LList<AbstractSymbolConfigTreeTableNode>();
                        if (ttvNode.Selected)
                        {
                            foreach (TreeTableViewNode selected in _treeTableView.SelectedNodes)
                            {
                                var selectedNode = _treeTableView.GetModelNode(selected) as AbstractSymbolConfigTreeTableNode;
                                if(selectedNode != null)
                                {
                                    nodesToChange.Add(selectedNode);
                                }
                            }
                        }
                        else
                        {
                            nodesToChange.Add(pmNode);
                        }

                        _pouModel.SetCheckStateAction(nodesToChange, newState);
                        // Only a top-level editor commits right away; a nested editor skips the
                        // save here.
                        if (_parentEditor == null)
                        {
                            Save(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        APEnvironment.MessageService.Error(ex.Message, "SymbolConfigEditorExceptionDuringTTVMouseDown", ex);
                    }
                    finally
                    {
                        Cursor = Cursors.Default;
                        _treeTableView.EndUpdate();
                    }
                }
            }

            if (pmNode is SymbolConfigVariableTreeTableNode node)
            {
                // Clicking the type info cell of a variable whose type has details opens a modal
                // type editor. The object must be modifiable first. Only OK writes the dialog's
                // result into the type tree model.
                if (node.TypeHasDetails)
                {
                    if (ttvNode.GetBounds(SymbolConfigEditorBaseModel.TypeInfoColumnIndex, CellBoundsPortion.ContentBounds).Contains(e.X, e.Y))
                    {
                        if (GetObjectToModify() == null)
                            return;

                        using (var typeEditor = new SymbolConfigTypeEditor(node, TypeModel, this))
                        {
                            if (typeEditor.ShowDialog(this) == DialogResult.OK)
                            {
                                typeEditor.SaveResultToTypeTreeModel();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compiles the parent object of the configuration. Also wired to the refresh hint's build
        /// button, and called after forcing I/O mapping.
        /// </summary>
        void _BuildToolStripButton_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // GetObjectToRead also fills _metaObject, which the next line reads.
                if(GetObjectToRead() != null)
                {
                    APEnvironment.LanguageModelMgr.Compile(_metaObject.ParentObjectGuid);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "SymbolConfigEditorExceptionDuringBuild", ex);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
        
        internal SymbolConfigEditorBaseModel PouModel
        {
            get { return _pouModel; }
        }

        internal SymbolConfigTypeTreeModel TypeModel
        {
            get { return _typeModel; }
        }

        internal TreeTableView TreeTableView
        {
            get { return _treeTableView; }
        }

        /// <summary>
        /// Each view item writes its own flag to the shared options and reapplies all three flags
        /// to the POU model. The shared options then raise PropertyChanged for other subscribed
        /// editors.
        /// </summary>
        void _showUnconfiguredFromProjectToolStripButton_CheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.ShowAll = _showUnconfiguredFromProjectToolStripButton.Checked;
            _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll, OptionsHelper.ShowAttributeExported);
        }

        void _showWithLibsToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.ShowLibraries = _showWithLibsToolStripMenuItem.Checked;
            _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll, OptionsHelper.ShowAttributeExported);
        }

        void _symbolsExportedViaAttributeToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            OptionsHelper.ShowAttributeExported = _symbolsExportedViaAttributeToolStripMenuItem.Checked;
            _pouModel.SetShowFlags(OptionsHelper.ShowLibraries, OptionsHelper.ShowAll, OptionsHelper.ShowAttributeExported);
        }

        internal void ExpandAll()
        {
            _treeTableView.ExpandAll();
        }

        /// <summary>
        /// Same pattern as the comments option, for the OPC UA setting on version 6 objects.
        /// </summary>
        void _cbSupportOPCUAMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            bool oldValue = false;
            var configObject = GetSymbolConfigObject(false) as ISymbolConfigObject6;
            if (configObject != null)
            {
                oldValue = configObject.SupportOPCUA;
            }

            bool newValue = _supportOPCUAMenuItem.Checked;
            if (newValue == oldValue)
                return;

            var undoAction = new PerformSetSupportOPCUAOperation(this, newValue, oldValue);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                this.Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Swaps the item's image between the checked and unchecked checkbox pictures to show its
        /// state.
        /// </summary>
        void _cbSupportOPCUAMenuItem_CheckedStateChanged(object sender, EventArgs e)
        {
            _supportOPCUAMenuItem.Image = _supportOPCUAMenuItem.Checked ? Strings.Checkbox_Checked : Strings.Checkbox_Unchecked;
        }

        /// <summary>
        /// Selects the entry with the given type GUID, in this order: keep a matching current
        /// selection; look among the listed entries; search all known calculators and add the
        /// match; finally add an UnknownDescription so the stored GUID still has an entry. The
        /// finally block runs on every return, re-evaluating Enabled and the warning label.
        /// </summary>
        internal void SelectCalculator(Guid calculator)
        {
            var current = _layoutCalculatorComboBox.SelectedItem as IClientSideLayoutCalculatorDescription;
            if (current != null && current.TypeGuid == calculator)
            {
                return;
            }

            try
            {
                _layoutCalculatorComboBox.BeginUpdate();
                var iSymbolConfigObject8 = GetSymbolConfigObject(false) as ISymbolConfigObject8;
                foreach (var item in _layoutCalculatorComboBox.Items.OfType<IClientSideLayoutCalculatorDescription>().ToList())
                {
                    if (item.TypeGuid == calculator)
                    {
                        _layoutCalculatorComboBox.SelectedItem = item;
                        return;
                    }
                }

                foreach (var descr in iSymbolConfigObject8.KnownClientSideLayoutCalculators)
                {
                    if (descr.TypeGuid == calculator)
                    {
                        _layoutCalculatorComboBox.Items.Add(descr);
                        _layoutCalculatorComboBox.SelectedItem = descr;
                        return;
                    }
                }

                var unknownCalculator = new UnknownDescription(calculator);
                _layoutCalculatorComboBox.Items.Add(unknownCalculator);
                _layoutCalculatorComboBox.SelectedItem = unknownCalculator;
            }
            finally
            {
                _layoutCalculatorComboBox.Enabled = _layoutCalculatorComboBox.Items.Count > 1;
                UpdateVisibility();
                _layoutCalculatorComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Records a calculator change as an undo action. Selecting the stored GUID, as
        /// SelectCalculator does during a refresh, returns before any action is created, though the
        /// tooltip still updates to the selected description.
        /// </summary>
        void LayoutComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            Guid oldGuid = Guid.Empty;
            var iSymbolConfigObject8 = GetSymbolConfigObject(false) as ISymbolConfigObject8;
            if (iSymbolConfigObject8 != null)
            {
                oldGuid = iSymbolConfigObject8.ClientSideLayoutCalculator;
            }

            var selected = _layoutCalculatorComboBox.SelectedItem as IClientSideLayoutCalculatorDescription;
            if (selected == null)
                return;

            _layoutCalculatorComboBox.ToolTipText = selected.Description;

            Guid newGuid = selected.TypeGuid;
            if (newGuid == oldGuid)
                return;

            var undoAction = new PerformSetLayoutCalculatorAction(this, newGuid, oldGuid);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                this.Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern, for the direct I/O access setting on version 9 objects.
        /// </summary>
        void enableDirectIOAccessToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            bool oldIsChecked = false;
            var configObject = GetSymbolConfigObject(false) as ISymbolConfigObject9;
            if (configObject != null)
            {
                oldIsChecked = configObject.EnableDirectIoAccessSetting;
            }

            bool newIsChecked = _enableDirectIOAccessToolStripMenuItem.Checked;
            if (newIsChecked == oldIsChecked)
                return;

            var undoAction = new PerformSetDirectIoAccessOperation(this, newIsChecked, oldIsChecked);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                this.Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        void _enableDirectIOAccessToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            _enableDirectIOAccessToolStripMenuItem.Image = _enableDirectIOAccessToolStripMenuItem.Checked ? Strings.Checkbox_Checked : Strings.Checkbox_Unchecked;
        }

        /// <summary>
        /// Explains why the language model is outdated. The reason is no compile context, no
        /// compiler signatures, or the compile context's list of changed objects. At most 10
        /// changed objects follow a header with the total; with 15 changes, the first 10 appear
        /// followed by [...].
        /// </summary>
        void _lblRefreshHintDetailsButton_Click(object sender, EventArgs e)
        {
            try
            {
                string message;

                ICompileContext17 compileContext;
                var signatures = _pouModel.GetSignatures(SignatureType.FromCompiler, false, out compileContext);
                if (compileContext == null)
                {
                    message = Strings.RefreshHintNotCompiled;
                }
                else if (signatures == null || !signatures.Any())
                {
                    message = Strings.RefreshHintNoSignaturesFound;
                }
                else
                {
                    var changedInfo = compileContext.FindChangedObjects();

                    if (changedInfo == null || changedInfo.Count == 0)
                    {
                        message = @"Internal error - no changes found - please file a bug report.";
                    }
                    else
                    {
                        const int LINES = 10;
                        var buffer = new StringBuilder();
                        buffer.AppendLine(string.Format(Strings.RefreshHintCompileContextNotUpToDate, changedInfo.Count));
                        for (var index = 0; index < Math.Min(LINES, changedInfo.Count); index++)
                        {
                            buffer.AppendLine(changedInfo[index]);
                        }

                        if (changedInfo.Count >= LINES)
                        {
                            buffer.AppendLine("[...]");
                        }

                        message  = buffer.ToString();
                    }
                }

                APEnvironment.MessageService.Information(message, "SymbolConfigEditor.RefreshHintDetailsButtonClick", new object[]{this, sender, e});
            }
            catch (Exception ex)
            {
                // The callback passed to ErrorWithDetails shows the full exception text when the
                // user asks for details.
                APEnvironment.MessageService.ErrorWithDetails(ex.Message,
                    (s, args) => APEnvironment.MessageService.Information(ex.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] {this, ex}),
                    EventArgs.Empty,
                    "SymbolConfigEditor.RefreshHintDetailsButtonClick",
                    new object[]{this, ex, sender, e});
            }
        }

        /// <summary>
        /// Lists every node whose library path changed and lets the user tick which to update. The
        /// ticked ones are applied as one undoable action, then saved. checkedResult runs parallel
        /// to the array, so index i maps back to all[i].
        /// </summary>
        void _lblUpdatedLibariesUpdateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Type nodes come first in the array, and the prompt shows them in that order.
                var all = TypeModel.NodesWithChangedLibraryPath.Concat(PouModel.NodesWithChangedLibraryPath).ToArray();
                if (all.Length == 0)
                    return;

                var question = string.Format(Strings.SignaturesWithOutdatedLibraryVersionsMessageX0, all.Length);

                var result = APEnvironment.MessageService.Prompt(
                    question, all, PromptChoice.OKCancel, PromptResult.OK, out bool[] checkedResult,
                    "SymbolConfigEditor.UpdatedLibraries",
                    new object[]{this, all});

                // Cancel, or no ticked entry, leaves everything unchanged.
                if (result == PromptResult.OK && checkedResult.Any(IsTrue))
                {
                    var toUpdate = new List<SymbolConfigPouTreeTableNode>(all.Length);
                    for (var i = 0; i < checkedResult.Length; i++)
                    {
                        if (checkedResult[i])
                        {
                            toUpdate.Add(all[i]);
                        }
                    }
                        
                    var undoAction = new UpdateLibraryIdsAction(this, toUpdate);
                    undoAction.Redo();
                    _pouModel.UndoManager.AddAction(undoAction);
                    this.Save(true);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(ex.Message,
                    (s, args) => APEnvironment.MessageService.Information(ex.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] {this, ex}),
                    EventArgs.Empty,
                    "SymbolConfigEditor.UpdatedLibrariesException",
                    new object[]{this, ex, sender, e});
            }
        }

        /// <summary>
        /// Identity predicate for Any over the ticked flags.
        /// </summary>
        static bool IsTrue(bool boolean) => boolean;

        /// <summary>
        /// Same prompt flow as the libraries handler, but it unchecks the ticked nodes that are no
        /// longer in the compile context.
        /// </summary>
        private void _lblDisappearedSignaturesButton_Click(object sender, EventArgs e)
        {
            try
            {
                var all = TypeModel.NodesNotPresentInCompileContext.Concat(PouModel.NodesNotPresentInCompileContext).ToArray();
                if (all.Length == 0)
                    return;

                var question = string.Format(Strings.SignaturesNotPresentInCompileContextMessageX0, all.Length);

                var result = APEnvironment.MessageService.Prompt(
                    question, all, PromptChoice.OKCancel, PromptResult.OK, out bool[] checkedResult,
                        "SymbolConfigEditor.DisappearedSignatures",
                        new object[]{this, all});

                if (result == PromptResult.OK && checkedResult.Any(IsTrue))
                {
                    var toRemove = new List<SymbolConfigPouTreeTableNode>(all.Length);
                    for (var i = 0; i < checkedResult.Length; i++)
                    {
                        if (checkedResult[i])
                        {
                            toRemove.Add(all[i]);
                        }
                    }

                    // PerformAndRecord is given the Unchecked state and the nodes, then Redo runs
                    // before the action is added to the undo manager and the object is saved.
                    var undoAction = new PerformSetAccessStateOperation(this);
                    undoAction.PerformAndRecord(CheckState.Unchecked, toRemove);
                    undoAction.Redo();
                    _pouModel.UndoManager.AddAction(undoAction);
                    this.Save(true);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(ex.Message,
                    (s, args) => APEnvironment.MessageService.Information(ex.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] {this, ex}),
                    EventArgs.Empty,
                    "SymbolConfigEditor.DisappearedSignaturesException",
                    new object[]{this, ex, sender, e});
            }
            // Marks the panels dirty even after a cancel or an error, so the next idle recounts
            // them.
            _bUpdatePouModelMessages = true;
        }

        /// <summary>
        /// Shows the full text of the last modify failure, if one was kept.
        /// </summary>
        void _lblSymbolConfigObjectNotWriteableButton_Click(object sender, EventArgs e)
        {
            if (_objectModifyException != null)
                APEnvironment.MessageService.Information(_objectModifyException.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] { this, _objectModifyException });
        }

        /// <summary>
        /// Unchecks the ticked unused normal variables as one undoable action. The I/O handler
        /// below does the same for unused I/O variables.
        /// </summary>
        void _unusedVariablesRemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                var nodes = PouModel.NodesWithUnusedNormalVariables.ToArray();
                if (nodes.Length == 0)
                    return;

                var question =
                    string.Format(Strings.UnusedVariablesMessageX0, nodes.Length) + " " +
                    Strings.UnusedVariablesRemoveMessage;

                var result = APEnvironment.MessageService.Prompt(
                    question, nodes, PromptChoice.OKCancel, PromptResult.OK, out bool[] checkedResult,
                    "SymbolConfigEditor.UnusedVariables",
                    new object[]{this, nodes});

                if (result == PromptResult.OK && checkedResult.Any(IsTrue))
                {
                    var toRemove = new List<SymbolConfigVariableTreeTableNode>(nodes.Length);
                    for (var i = 0; i < checkedResult.Length; i++)
                    {
                        if (checkedResult[i])
                        {
                            toRemove.Add(nodes[i]);
                        }
                    }

                    var undoAction = new PerformSetAccessStateOperation(this);
                    undoAction.PerformAndRecord(CheckState.Unchecked, toRemove);
                    undoAction.Redo();
                    _pouModel.UndoManager.AddAction(undoAction);
                    this.Save(true);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(ex.Message,
                    (s, args) => APEnvironment.MessageService.Information(ex.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] {this, ex}),
                    EventArgs.Empty,
                    "SymbolConfigEditor.UnusedVariablesException",
                    new object[]{this, ex, sender, e});
            }
        }

        void _unusedIosRemoveButton_Click(object sender, EventArgs e)
        {
            try
            {
                var nodes = PouModel.NodesWithUnusedIOs.ToArray();
                if (nodes.Length == 0)
                    return;

                var question =
                    string.Format(Strings.UnusedIoVariablesMessageX0, nodes.Length) + " " +
                    Strings.UnusedVariablesRemoveMessage;

                var result = APEnvironment.MessageService.Prompt(
                    question, nodes, PromptChoice.OKCancel, PromptResult.OK, out bool[] checkedResult,
                    "SymbolConfigEditor.RemoveUnusedIos",
                    new object[]{this, nodes});

                if (result == PromptResult.OK && checkedResult.Any(IsTrue))
                {
                    var toRemove = new List<SymbolConfigVariableTreeTableNode>(nodes.Length);
                    for (var i = 0; i < checkedResult.Length; i++)
                    {
                        if (checkedResult[i])
                        {
                            toRemove.Add(nodes[i]);
                        }
                    }

                    var undoAction = new PerformSetAccessStateOperation(this);
                    undoAction.PerformAndRecord(CheckState.Unchecked, toRemove);
                    undoAction.Redo();
                    _pouModel.UndoManager.AddAction(undoAction);
                    this.Save(true);
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(ex.Message,
                    (s, args) => APEnvironment.MessageService.Information(ex.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] {this, ex}),
                    EventArgs.Empty,
                    "SymbolConfigEditor.RemoveUnusedIOsException",
                    new object[]{this, ex, sender, e});
            }
        }

        /// <summary>
        /// For the ticked unused I/O variables, switches on always-mapping on whichever device
        /// parameter set or connector holds them. All changes happen in one compound undo action on
        /// the project's undo manager, followed by a build.
        /// </summary>
        void _unusedIosForceMappingButton_Click(object sender, EventArgs e)
        {
            try
            {
                var nodes = PouModel.NodesWithUnusedIOs.ToArray();
                if (nodes.Length == 0)
                    return;

                var question =
                    string.Format(Strings.UnusedIoVariablesMessageX0, nodes.Length) + " " +
                    Strings.UnusedIOVariablesMappingMessage;

                var result = APEnvironment.MessageService.Prompt(
                    question, nodes, PromptChoice.OKCancel, PromptResult.OK, out bool[] checkedResult,
                        "SymbolConfigEditor.ForceMappingForUnusedIos",
                        new object[]{this, nodes});

                if (result == PromptResult.OK && checkedResult.Any(IsTrue))
                {
                    // EndCompoundAction sits in finally, so the compound action is closed even
                    // when a device update throws.
                    var undoManager = APEnvironment.ObjectMgr.GetUndoManager(_nProjectHandle);
                    try
                    {
                        undoManager.BeginCompoundAction(question);

                        for (var i = 0; i < checkedResult.Length; i++)
                        {
                            if (checkedResult[i])
                            {
                                var node = nodes[i];
                                TryToSetAlwaysMapping(node);
                            }
                        }
                    }
                    finally
                    {
                        undoManager.EndCompoundAction();
                    }
                }

                // The build runs after the prompt whether or not anything changed, including after
                // Cancel.
                _BuildToolStripButton_Click(sender, e);
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.ErrorWithDetails(ex.Message,
                    (s, args) => APEnvironment.MessageService.Information(ex.ToString(), "SymbolConfigEditor.ShowExceptionDetails", new object[] {this, ex}),
                    EventArgs.Empty,
                    "SymbolConfigEditor.ForceMappingForUnusedIOsException",
                    new object[]{this, ex, sender, e});
            }
        }

        /// <summary>
        /// Finds the device object holding the variable and switches AlwaysMapping on where it is
        /// off. The device is the object named by a parseable message_guid attribute, otherwise the
        /// object of the variable's source position. The device parameter set is searched first,
        /// then each connector's host parameter set; the first hit ends the search. A variable
        /// without a compiler variable is skipped.
        /// </summary>
        private void TryToSetAlwaysMapping(SymbolConfigVariableTreeTableNode node)
        {
            var pos = node.CompilerVariable;
            if (pos == null)
            {
                return;
            }

            var iPosition = pos.SourcePosition.Position;

            Guid guid;
            if (!pos.HasAttribute("message_guid") || !Guid.TryParse(pos.GetAttributeValue("message_guid"), out guid))
                guid = pos.SourcePosition.ObjectGuid;

            var projectHandle = this._nProjectHandle;
            var meta = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
            var device = (IDeviceObject)meta.Object;

            // The read-only copy is used to locate the variable. A modifiable copy is fetched and
            // committed only when the flag actually needs changing.
            if (CollectionContainsVariable(device.DeviceParameterSet, iPosition))
            {
                if (((IParameterSet4) device.DeviceParameterSet).AlwaysMapping == false)
                {
                    var metaObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
                    try
                    {
                        device = (IDeviceObject)metaObjectToModify.Object;
                        ((IParameterSet4) device.DeviceParameterSet).AlwaysMapping = true;
                    }
                    finally
                    {
                        // SetObject sits in finally, so the modifiable object is handed back even
                        // when the assignment throws.
                        APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true, this);
                    }
                }

                return;
            }
            for (var i = 0; i < device.Connectors.Count; i++)
            {
                IConnector conn = device.Connectors[i];
                if (CollectionContainsVariable(conn.HostParameterSet, iPosition))
                {
                    if (((IConnector6) conn).AlwaysMapping == false)
                    {
                        var metaObjectToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, guid);
                        try
                        {
                            device = (IDeviceObject)metaObjectToModify.Object;
                            // The connector is looked up again by index in the modifiable copy,
                            // because the one found belongs to the read-only object.
                            conn = device.Connectors[i];
                            ((IConnector6) conn).AlwaysMapping = true;
                        }
                        finally
                        {
                            APEnvironment.ObjectMgr.SetObject(metaObjectToModify, true, this);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Depth-first search for an element whose language model position id equals positionId.
        /// Elements that are not IDataElement2 are only descended into. A null collection counts as
        /// not found.
        /// </summary>
        private static bool CollectionContainsVariable(IEnumerable<IDataElement> collection, long positionId)
        {
            if (collection == null)
            {
                return false;
            }

            foreach (IDataElement el in collection)
            {
                if (el is IDataElement2 el2)
                {
                    if (el2.LanguageModelPositionId == positionId)
                    {
                        return true;
                    }
                }

                if (el.HasSubElements)
                {
                    if (CollectionContainsVariable(el.SubElements, positionId))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Saves the configuration's XSD schema to a file the user picks, starting in the primary
        /// project's folder with the last dialog state restored. The dialog state is stored only
        /// after a successful write.
        /// </summary>
        void GetXMLSchemaFileToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            using (var saveFileDialog = new SaveFileDialog()
            {
                DefaultExt = @"xsd",
                Filter = Strings.XsdFileNameFilter,
                FileName = @"Symbolconfiguration.xsd",
                InitialDirectory = System.IO.Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path),
                Title = Strings.XsdFileDialogTitle
            })
            {
                FileDialogHelper.RestoreState(saveFileDialog, STATE_GUID);
                try
                {
                    if (saveFileDialog.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
                    {
                        var symbolConfigObject = (ISymbolConfigObject11)GetSymbolConfigObject(false);

                        AuthFile.WriteAllBytes(saveFileDialog.FileName, symbolConfigObject.GetSymbolconfigurationXsd());

                        FileDialogHelper.StoreState(saveFileDialog, STATE_GUID);
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, nameof(SymbolConfigEditor) + "GetXMLSchemaFile", ex);
                }
            }
        }

        /// <summary>
        /// Same pattern, for the configurable node flags content bit on version 10 objects.
        /// </summary>
        void IncludeNodeFlagsInXMLToolStripMenuItemCheckedChanged(object sender, System.EventArgs e)
        {
            bool oldIsChecked = false;
            ISymbolConfigObject10 symbolConfigObject = GetSymbolConfigObject(false) as ISymbolConfigObject10;
            if (symbolConfigObject != null)
            {
                oldIsChecked = symbolConfigObject.EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.UseConfigurableNodeFlags);
            }

            bool newIsChecked = _includeNodeFlagsInXMLToolStripMenuItem.Checked;
            if (newIsChecked == oldIsChecked)
            {
                return;
            }

            PerformSetNodeFlagsInXmlOperation undoAction = new PerformSetNodeFlagsInXmlOperation(this, newIsChecked, oldIsChecked);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                this.Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Swaps the checkbox image to match the node flags item's state.
        /// </summary>
        void IncludeNodeFlagsInXMLToolStripMenuItemCheckStateChanged(object sender, System.EventArgs e)
        {
            _includeNodeFlagsInXMLToolStripMenuItem.Image = _includeNodeFlagsInXMLToolStripMenuItem.Checked ? Strings.Checkbox_Checked : Strings.Checkbox_Unchecked;
        }

        /// <summary>
        /// Opens the comments and attributes dialog. Only OK turns the dialog's result into an undo
        /// action that is applied and saved.
        /// </summary>
        void ConfigureCommentsAndAttributesToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            try
            {
                using (var dialog = new CommentAttributeConfigDialog(this))
                {
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        var undoAction = new SetCommentAttributeConfigUndoOperation(this, dialog);
                        try
                        {
                            undoAction.Redo();
                            _pouModel.UndoManager.AddAction(undoAction);
                            this.Save(true);
                        }
                        catch (Exception ex)
                        {
                            APEnvironment.Engine.MessageService.Error(ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, nameof(SymbolConfigEditor) + "ConfigureComments", ex);
            }
        }
        
        /// <summary>
        /// Same pattern, for the call information bit. A checked but disabled item counts as off,
        /// so the value compared with the stored flag is Enabled and Checked together.
        /// </summary>
        void _includeCallInformationInXMLToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e)
        {
            bool oldIsChecked = false;
            ISymbolConfigObject10 symbolConfigObject = GetSymbolConfigObject(false) as ISymbolConfigObject10;
            if (symbolConfigObject != null)
            {
                oldIsChecked = symbolConfigObject.EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.FullCoverBitMask);
            }

            bool newIsChecked = _includeCallInformationInXMLToolStripMenuItem.Enabled && _includeCallInformationInXMLToolStripMenuItem.Checked;
            if (newIsChecked == oldIsChecked)
            {
                return;
            }

            var undoAction = new PerformSetIncludeCallablesInXmlAction(this, newIsChecked, oldIsChecked);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        void _includeCallInformationInXMLToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            _includeCallInformationInXMLToolStripMenuItem.Image = _includeCallInformationInXMLToolStripMenuItem.Checked ? Strings.Checkbox_Checked : Strings.Checkbox_Unchecked;
        }

        void _supportCallsToolStripMenuItem_CheckedChanged(object sender, System.EventArgs e)
        {
            bool oldIsChecked = false;
            ISymbolConfigObject10 symbolConfigObject = GetSymbolConfigObject(false) as ISymbolConfigObject10;
            if (symbolConfigObject != null)
            {
                oldIsChecked = symbolConfigObject.EffectiveContentFeatureFlags.HasFlag(SymbolConfigContentFeatureFlags.SupportCalls);
            }

            bool newIsChecked = _supportCallExecutionToolStripMenuItem.Checked;
            if (newIsChecked == oldIsChecked)
            {
                return;
            }

            var undoAction = new PerformSetIncludeCallablesAction(this, newIsChecked, oldIsChecked);
            try
            {
                undoAction.Redo();
                _pouModel.UndoManager.AddAction(undoAction);
                Save(true);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// Besides the image, ties call information to call execution. Call information is enabled
        /// only while call execution is enabled and checked, and checking call execution also
        /// checks it, which raises its own change handler.
        /// </summary>
        void _supportCallsToolStripMenuItem_CheckStateChanged(System.Object sender, System.EventArgs e)
        {
            if (_supportCallExecutionToolStripMenuItem.Checked)
            {
                _supportCallExecutionToolStripMenuItem.Image = Strings.Checkbox_Checked;
            }
            else
            {
                _supportCallExecutionToolStripMenuItem.Image = Strings.Checkbox_Unchecked;
            }

            _includeCallInformationInXMLToolStripMenuItem.Enabled = _supportCallExecutionToolStripMenuItem.Enabled && _supportCallExecutionToolStripMenuItem.Checked;
            if (_supportCallExecutionToolStripMenuItem.Enabled && _supportCallExecutionToolStripMenuItem.Checked)
            {
                _includeCallInformationInXMLToolStripMenuItem.Checked = true;
            }
        }
        
        /// <summary>
        /// Opens the device properties editor for the configuration's device through the batch
        /// command. If no device GUID was found or an exception occurred, an information message
        /// follows.
        /// </summary>
        void configureVariableAccesInSyncWithIECTasksToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ICommand command = APEnvironment.Engine.CommandManager.GetCommand(PROPERTIES_COMMAND_GUID);
            if (command != null)
            {
                bool bExecuted = false;
                try
                {
                    IMetaObject metaObject = GetObjectToRead();

                    if (metaObject != null)
                    {
                        IOnlineApplicationObject iOnlineApplicationObject = metaObject.Object as IOnlineApplicationObject;
                        if (iOnlineApplicationObject != null)
                        {
                            if (iOnlineApplicationObject.DeviceGuid != Guid.Empty)
                            {
                                bExecuted = true;
                                command.ExecuteBatch(new string[] { _nProjectHandle.ToString(),
                                                      iOnlineApplicationObject.DeviceGuid.ToString(),
                                                      PROPERTIES_DEVICE_EDITOR_NAME }
                                                    );
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    APEnvironment.MessageService.Error(ex.Message, nameof(SymbolConfigEditor) + "ConfigureSyncAccess", ex);
                }

                if (!bExecuted)
                {
                    APEnvironment.MessageService.Information(Strings.Err_FailedToExecute_SyncVariableAccess, nameof(SymbolConfigEditor) + "ConfigureSyncAccess_NotExecuted");
                }
            }
        }

        /// <summary>
        /// Does nothing on older compilers or on objects without version 12. Otherwise it refreshes
        /// the library and lets it report the result.
        /// </summary>
        void LibraryInDeviceAppToolStripMenuItemClick(object sender, System.EventArgs e)
        {
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 10, 0))
            {
                //Symbol config compiler is 3.5.10 or later
                return;
            }

            if (!(GetSymbolConfigObject(false) is ISymbolConfigObject12 iSymbolConfigObject12))
            {
                return;
            }

            iSymbolConfigObject12.TryToRefreshIecVaraccessLibrary(showResult: true);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer-managed components such as the tooltip provider; Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _lblDownloadHint;
        private System.Windows.Forms.Button _lblRefreshHintText;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        private System.Windows.Forms.ToolStrip _topToolStrip;
        private System.Windows.Forms.ToolStripButton _downloadToolStripButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripDropDownButton _viewToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem _showWithLibsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _showUnconfiguredFromProjectToolStripButton;
        private System.Windows.Forms.ToolStripDropDownButton _settingsToolStripDropDownButton1;
        internal System.Windows.Forms.ToolStripMenuItem _includeCommentsDuringExportToolStripMenuItem;
        internal System.Windows.Forms.Button _compileContextErrorMessageLabel;
        private System.Windows.Forms.ToolStripButton _BuildToolStripButton;
        private System.Windows.Forms.ToolStripMenuItem _symbolsExportedViaAttributeToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem _supportOPCUAMenuItem;
        private System.Windows.Forms.ToolTip _toolTipProvider;
        private System.Windows.Forms.ToolStripComboBox _layoutCalculatorComboBox;
        private System.Windows.Forms.Button _unknownLayoutCalculatorLabel;
        internal System.Windows.Forms.Button _directIoAccessIsEnabledInfoLabel;
        internal System.Windows.Forms.ToolStripMenuItem _enableDirectIOAccessToolStripMenuItem;
        private System.Windows.Forms.TableLayoutPanel _lblRefreshHint;
        private System.Windows.Forms.Button _lblRefreshHintDetailsButton;
        private System.Windows.Forms.TableLayoutPanel _lblUpdatedLibrariesMessage;
        private System.Windows.Forms.Button _lblUpdatedLibariesUpdateButton;
        private System.Windows.Forms.Button _lblUpdatedLibrariesText;
        private System.Windows.Forms.TableLayoutPanel _lblDisappearedSignaturesMessage;
        private System.Windows.Forms.Button _lblDisappearedSignaturesButton;
        private System.Windows.Forms.Button _lblDisappearedSignaturesText;
        private System.Windows.Forms.TableLayoutPanel _lblSymbolConfigObjectNotWriteable;
        private System.Windows.Forms.Button _lblSymbolConfigObjectNotWriteableButton;
        private System.Windows.Forms.Button _lblSymbolConfigObjectNotWriteableText;
        private System.Windows.Forms.Button _lblRefreshHintBuildButton;
        private System.Windows.Forms.TableLayoutPanel _unusedVariablesPanel;
        private System.Windows.Forms.Button _unusedVariablesRemoveButton;
        private System.Windows.Forms.Button _unusedVariablesLabel;
        private System.Windows.Forms.TableLayoutPanel _unusedIosPanel;
        private System.Windows.Forms.Button _unusedIosRemoveButton;
        private System.Windows.Forms.Button _unusedIosLabel;
        private System.Windows.Forms.Button _unusedIosForceMappingButton;
        private System.Windows.Forms.ToolStripDropDownButton _toolsToolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem getXMLSchemaFileToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem _includeNodeFlagsInXMLToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _configureCommentsAndAttributesToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem _includeCallInformationInXMLToolStripMenuItem;
        internal System.Windows.Forms.ToolStripMenuItem _supportCallExecutionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem _configureSyncWithIecTasksToolStripItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem _libraryInDeviceAppToolStripMenuItem;

        /// <summary>
        /// Disposes the designer components. The models are disposed by the Disposed handler
        /// registered in InitializeComponent's caller path, InitializeIfNecessary.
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
        /// Designer layout. Creates the tree view, the top toolstrip with its view, build,
        /// download, settings and tools items, and the warning panels, and wires their events. The
        /// panels' initial visibility comes from resources and is overridden in OnLoad.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SymbolConfigEditor));
            this._lblRefreshHintText = new System.Windows.Forms.Button();
            this._lblDownloadHint = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._topToolStrip = new System.Windows.Forms.ToolStrip();
            this._viewToolStripButton = new System.Windows.Forms.ToolStripDropDownButton();
            this._showUnconfiguredFromProjectToolStripButton = new System.Windows.Forms.ToolStripMenuItem();
            this._showWithLibsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._symbolsExportedViaAttributeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._BuildToolStripButton = new System.Windows.Forms.ToolStripButton();
            this._downloadToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this._settingsToolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this._supportOPCUAMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._includeCommentsDuringExportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._includeNodeFlagsInXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this._configureCommentsAndAttributesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._configureSyncWithIecTasksToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
            this._layoutCalculatorComboBox = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this._enableDirectIOAccessToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._supportCallExecutionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._includeCallInformationInXMLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolsToolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.getXMLSchemaFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._libraryInDeviceAppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._compileContextErrorMessageLabel = new System.Windows.Forms.Button();
            this._toolTipProvider = new System.Windows.Forms.ToolTip(this.components);
            this._unknownLayoutCalculatorLabel = new System.Windows.Forms.Button();
            this._directIoAccessIsEnabledInfoLabel = new System.Windows.Forms.Button();
            this._lblUpdatedLibrariesText = new System.Windows.Forms.Button();
            this._lblDisappearedSignaturesText = new System.Windows.Forms.Button();
            this._lblUpdatedLibariesUpdateButton = new System.Windows.Forms.Button();
            this._lblDisappearedSignaturesButton = new System.Windows.Forms.Button();
            this._lblSymbolConfigObjectNotWriteableText = new System.Windows.Forms.Button();
            this._lblRefreshHint = new System.Windows.Forms.TableLayoutPanel();
            this._lblRefreshHintBuildButton = new System.Windows.Forms.Button();
            this._lblRefreshHintDetailsButton = new System.Windows.Forms.Button();
            this._lblUpdatedLibrariesMessage = new System.Windows.Forms.TableLayoutPanel();
            this._lblDisappearedSignaturesMessage = new System.Windows.Forms.TableLayoutPanel();
            this._lblSymbolConfigObjectNotWriteable = new System.Windows.Forms.TableLayoutPanel();
            this._lblSymbolConfigObjectNotWriteableButton = new System.Windows.Forms.Button();
            this._unusedVariablesPanel = new System.Windows.Forms.TableLayoutPanel();
            this._unusedVariablesRemoveButton = new System.Windows.Forms.Button();
            this._unusedVariablesLabel = new System.Windows.Forms.Button();
            this._unusedIosPanel = new System.Windows.Forms.TableLayoutPanel();
            this._unusedIosRemoveButton = new System.Windows.Forms.Button();
            this._unusedIosLabel = new System.Windows.Forms.Button();
            this._unusedIosForceMappingButton = new System.Windows.Forms.Button();
            this._topToolStrip.SuspendLayout();
            this._lblRefreshHint.SuspendLayout();
            this._lblUpdatedLibrariesMessage.SuspendLayout();
            this._lblDisappearedSignaturesMessage.SuspendLayout();
            this._lblSymbolConfigObjectNotWriteable.SuspendLayout();
            this._unusedVariablesPanel.SuspendLayout();
            this._unusedIosPanel.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this._lblRefreshHintText, "_lblRefreshHintText");
            this._lblRefreshHintText.BackColor = System.Drawing.SystemColors.Control;
            this._lblRefreshHintText.FlatAppearance.BorderSize = 0;
            this._lblRefreshHintText.Image = Strings.Warning;
            this._lblRefreshHintText.Name = "_lblRefreshHintText";
            this._toolTipProvider.SetToolTip(this._lblRefreshHintText, resources.GetString("_lblRefreshHintText.ToolTip"));
            this._lblRefreshHintText.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._lblDownloadHint, "_lblDownloadHint");
            this._lblDownloadHint.Name = "_lblDownloadHint";
            this._toolTipProvider.SetToolTip(this._lblDownloadHint, resources.GetString("_lblDownloadHint.ToolTip"));

            this._treeTableView.AllowColumnReorder = false;
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = true;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnTreeTableViewMouseDown);

            resources.ApplyResources(this._topToolStrip, "_topToolStrip");
            this._topToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._viewToolStripButton,
            this.toolStripSeparator1,
            this._BuildToolStripButton,
            this._downloadToolStripButton,
            this.toolStripSeparator2,
            this._settingsToolStripDropDownButton1,
            this._toolsToolStripDropDownButton1});
            this._topToolStrip.Name = "_topToolStrip";

            this._viewToolStripButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._showUnconfiguredFromProjectToolStripButton,
            this._showWithLibsToolStripMenuItem,
            this._symbolsExportedViaAttributeToolStripMenuItem});
            this._viewToolStripButton.Image = Strings.ShowAll;
            resources.ApplyResources(this._viewToolStripButton, "_viewToolStripButton");
            this._viewToolStripButton.Name = "_viewToolStripButton";

            this._showUnconfiguredFromProjectToolStripButton.CheckOnClick = true;
            this._showUnconfiguredFromProjectToolStripButton.Image = Strings.Checkbox_Indeterminate;
            this._showUnconfiguredFromProjectToolStripButton.Name = "_showUnconfiguredFromProjectToolStripButton";
            resources.ApplyResources(this._showUnconfiguredFromProjectToolStripButton, "_showUnconfiguredFromProjectToolStripButton");
            this._showUnconfiguredFromProjectToolStripButton.CheckedChanged += new System.EventHandler(this._showUnconfiguredFromProjectToolStripButton_CheckedChanged);

            this._showWithLibsToolStripMenuItem.CheckOnClick = true;
            this._showWithLibsToolStripMenuItem.Image = Strings.LibManEditorSmall;
            this._showWithLibsToolStripMenuItem.Name = "_showWithLibsToolStripMenuItem";
            resources.ApplyResources(this._showWithLibsToolStripMenuItem, "_showWithLibsToolStripMenuItem");
            this._showWithLibsToolStripMenuItem.CheckedChanged += new System.EventHandler(this._showWithLibsToolStripMenuItem_CheckedChanged);

            this._symbolsExportedViaAttributeToolStripMenuItem.CheckOnClick = true;
            this._symbolsExportedViaAttributeToolStripMenuItem.Image = Strings.Attribute;
            this._symbolsExportedViaAttributeToolStripMenuItem.Name = "_symbolsExportedViaAttributeToolStripMenuItem";
            resources.ApplyResources(this._symbolsExportedViaAttributeToolStripMenuItem, "_symbolsExportedViaAttributeToolStripMenuItem");
            this._symbolsExportedViaAttributeToolStripMenuItem.CheckedChanged += new System.EventHandler(this._symbolsExportedViaAttributeToolStripMenuItem_CheckedChanged);

            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");

            this._BuildToolStripButton.Image = Strings.Build;
            resources.ApplyResources(this._BuildToolStripButton, "_BuildToolStripButton");
            this._BuildToolStripButton.Name = "_BuildToolStripButton";
            this._BuildToolStripButton.Click += new System.EventHandler(this._BuildToolStripButton_Click);

            this._downloadToolStripButton.Image = Strings.Download;
            resources.ApplyResources(this._downloadToolStripButton, "_downloadToolStripButton");
            this._downloadToolStripButton.Name = "_downloadToolStripButton";
            this._downloadToolStripButton.Click += new System.EventHandler(this._bDownloadConfig_Click);

            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");

            this._settingsToolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._supportOPCUAMenuItem,
            this._includeCommentsDuringExportToolStripMenuItem,
            this._includeNodeFlagsInXMLToolStripMenuItem,
            this.toolStripSeparator3,
            this._configureCommentsAndAttributesToolStripMenuItem,
            this._configureSyncWithIecTasksToolStripItem,
            this._layoutCalculatorComboBox,
            this.toolStripSeparator4,
            this._enableDirectIOAccessToolStripMenuItem,
            this._supportCallExecutionToolStripMenuItem,
            this._includeCallInformationInXMLToolStripMenuItem});
            this._settingsToolStripDropDownButton1.Image = Strings.PropertiesSmall;
            resources.ApplyResources(this._settingsToolStripDropDownButton1, "_settingsToolStripDropDownButton1");
            this._settingsToolStripDropDownButton1.Name = "_settingsToolStripDropDownButton1";

            this._supportOPCUAMenuItem.AutoToolTip = true;
            this._supportOPCUAMenuItem.CheckOnClick = true;
            this._supportOPCUAMenuItem.Image = Strings.Checkbox_Unchecked;
            this._supportOPCUAMenuItem.Name = "_supportOPCUAMenuItem";
            resources.ApplyResources(this._supportOPCUAMenuItem, "_supportOPCUAMenuItem");
            this._supportOPCUAMenuItem.CheckedChanged += new System.EventHandler(this._cbSupportOPCUAMenuItem_CheckedChanged);
            this._supportOPCUAMenuItem.CheckStateChanged += new System.EventHandler(this._cbSupportOPCUAMenuItem_CheckedStateChanged);

            this._includeCommentsDuringExportToolStripMenuItem.AutoToolTip = true;
            this._includeCommentsDuringExportToolStripMenuItem.CheckOnClick = true;
            this._includeCommentsDuringExportToolStripMenuItem.Image = Strings.XmlComment;
            this._includeCommentsDuringExportToolStripMenuItem.Name = "_includeCommentsDuringExportToolStripMenuItem";
            resources.ApplyResources(this._includeCommentsDuringExportToolStripMenuItem, "_includeCommentsDuringExportToolStripMenuItem");
            this._includeCommentsDuringExportToolStripMenuItem.CheckedChanged += new System.EventHandler(this._cbEnableCommentsInXML_CheckedChanged);

            this._includeNodeFlagsInXMLToolStripMenuItem.CheckOnClick = true;
            this._includeNodeFlagsInXMLToolStripMenuItem.DoubleClickEnabled = true;
            this._includeNodeFlagsInXMLToolStripMenuItem.Image = Strings.Checkbox_Unchecked;
            this._includeNodeFlagsInXMLToolStripMenuItem.Name = "_includeNodeFlagsInXMLToolStripMenuItem";
            resources.ApplyResources(this._includeNodeFlagsInXMLToolStripMenuItem, "_includeNodeFlagsInXMLToolStripMenuItem");
            this._includeNodeFlagsInXMLToolStripMenuItem.CheckedChanged += new System.EventHandler(this.IncludeNodeFlagsInXMLToolStripMenuItemCheckedChanged);
            this._includeNodeFlagsInXMLToolStripMenuItem.CheckStateChanged += new System.EventHandler(this.IncludeNodeFlagsInXMLToolStripMenuItemCheckStateChanged);

            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");

            this._configureCommentsAndAttributesToolStripMenuItem.Name = "_configureCommentsAndAttributesToolStripMenuItem";
            resources.ApplyResources(this._configureCommentsAndAttributesToolStripMenuItem, "_configureCommentsAndAttributesToolStripMenuItem");
            this._configureCommentsAndAttributesToolStripMenuItem.Click += new System.EventHandler(this.ConfigureCommentsAndAttributesToolStripMenuItemClick);

            this._configureSyncWithIecTasksToolStripItem.Name = "_configureSyncWithIecTasksToolStripItem";
            resources.ApplyResources(this._configureSyncWithIecTasksToolStripItem, "_configureSyncWithIecTasksToolStripItem");
            this._configureSyncWithIecTasksToolStripItem.Click += new System.EventHandler(this.configureVariableAccesInSyncWithIECTasksToolStripMenuItem_Click);

            this._layoutCalculatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._layoutCalculatorComboBox.Name = "_layoutCalculatorComboBox";
            resources.ApplyResources(this._layoutCalculatorComboBox, "_layoutCalculatorComboBox");
            this._layoutCalculatorComboBox.SelectedIndexChanged += new System.EventHandler(this.LayoutComboBoxSelectedIndexChanged);

            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");

            this._enableDirectIOAccessToolStripMenuItem.AutoToolTip = true;
            this._enableDirectIOAccessToolStripMenuItem.CheckOnClick = true;
            this._enableDirectIOAccessToolStripMenuItem.Image = Strings.Checkbox_Unchecked;
            this._enableDirectIOAccessToolStripMenuItem.Name = "_enableDirectIOAccessToolStripMenuItem";
            resources.ApplyResources(this._enableDirectIOAccessToolStripMenuItem, "_enableDirectIOAccessToolStripMenuItem");
            this._enableDirectIOAccessToolStripMenuItem.CheckedChanged += new System.EventHandler(this.enableDirectIOAccessToolStripMenuItem_CheckedChanged);
            this._enableDirectIOAccessToolStripMenuItem.CheckStateChanged += new System.EventHandler(this._enableDirectIOAccessToolStripMenuItem_CheckStateChanged);

            this._supportCallExecutionToolStripMenuItem.CheckOnClick = true;
            this._supportCallExecutionToolStripMenuItem.Image = Strings.Checkbox_Unchecked;
            this._supportCallExecutionToolStripMenuItem.Name = "_supportCallExecutionToolStripMenuItem";
            resources.ApplyResources(this._supportCallExecutionToolStripMenuItem, "_supportCallExecutionToolStripMenuItem");
            this._supportCallExecutionToolStripMenuItem.CheckedChanged += new System.EventHandler(this._supportCallsToolStripMenuItem_CheckedChanged);
            this._supportCallExecutionToolStripMenuItem.CheckStateChanged += new System.EventHandler(this._supportCallsToolStripMenuItem_CheckStateChanged);

            this._includeCallInformationInXMLToolStripMenuItem.CheckOnClick = true;
            this._includeCallInformationInXMLToolStripMenuItem.Image = Strings.Checkbox_Unchecked;
            this._includeCallInformationInXMLToolStripMenuItem.Name = "_includeCallInformationInXMLToolStripMenuItem";
            resources.ApplyResources(this._includeCallInformationInXMLToolStripMenuItem, "_includeCallInformationInXMLToolStripMenuItem");
            this._includeCallInformationInXMLToolStripMenuItem.CheckedChanged += new System.EventHandler(this._includeCallInformationInXMLToolStripMenuItem_CheckedChanged);
            this._includeCallInformationInXMLToolStripMenuItem.CheckStateChanged += new System.EventHandler(this._includeCallInformationInXMLToolStripMenuItem_CheckStateChanged);

            this._toolsToolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this._toolsToolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.getXMLSchemaFileToolStripMenuItem,
            this._libraryInDeviceAppToolStripMenuItem});
            resources.ApplyResources(this._toolsToolStripDropDownButton1, "_toolsToolStripDropDownButton1");
            this._toolsToolStripDropDownButton1.Name = "_toolsToolStripDropDownButton1";

            this.getXMLSchemaFileToolStripMenuItem.Image = Strings.XmlComment;
            this.getXMLSchemaFileToolStripMenuItem.Name = "getXMLSchemaFileToolStripMenuItem";
            resources.ApplyResources(this.getXMLSchemaFileToolStripMenuItem, "getXMLSchemaFileToolStripMenuItem");
            this.getXMLSchemaFileToolStripMenuItem.Click += new System.EventHandler(this.GetXMLSchemaFileToolStripMenuItemClick);

            this._libraryInDeviceAppToolStripMenuItem.Image = Strings.LibManEditorSmall;
            this._libraryInDeviceAppToolStripMenuItem.Name = "_libraryInDeviceAppToolStripMenuItem";
            resources.ApplyResources(this._libraryInDeviceAppToolStripMenuItem, "_libraryInDeviceAppToolStripMenuItem");
            this._libraryInDeviceAppToolStripMenuItem.Click += new System.EventHandler(this.LibraryInDeviceAppToolStripMenuItemClick);

            resources.ApplyResources(this._compileContextErrorMessageLabel, "_compileContextErrorMessageLabel");
            this._compileContextErrorMessageLabel.BackColor = System.Drawing.SystemColors.Control;
            this._compileContextErrorMessageLabel.FlatAppearance.BorderSize = 0;
            this._compileContextErrorMessageLabel.Image = Strings.Warning;
            this._compileContextErrorMessageLabel.Name = "_compileContextErrorMessageLabel";
            this._compileContextErrorMessageLabel.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._unknownLayoutCalculatorLabel, "_unknownLayoutCalculatorLabel");
            this._unknownLayoutCalculatorLabel.BackColor = System.Drawing.SystemColors.Control;
            this._unknownLayoutCalculatorLabel.FlatAppearance.BorderSize = 0;
            this._unknownLayoutCalculatorLabel.Image = Strings.Warning;
            this._unknownLayoutCalculatorLabel.Name = "_unknownLayoutCalculatorLabel";
            this._toolTipProvider.SetToolTip(this._unknownLayoutCalculatorLabel, resources.GetString("_unknownLayoutCalculatorLabel.ToolTip"));
            this._unknownLayoutCalculatorLabel.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._directIoAccessIsEnabledInfoLabel, "_directIoAccessIsEnabledInfoLabel");
            this._directIoAccessIsEnabledInfoLabel.BackColor = System.Drawing.SystemColors.Control;
            this._directIoAccessIsEnabledInfoLabel.FlatAppearance.BorderSize = 0;
            this._directIoAccessIsEnabledInfoLabel.Image = Strings.Warning;
            this._directIoAccessIsEnabledInfoLabel.Name = "_directIoAccessIsEnabledInfoLabel";
            this._toolTipProvider.SetToolTip(this._directIoAccessIsEnabledInfoLabel, resources.GetString("_directIoAccessIsEnabledInfoLabel.ToolTip"));
            this._directIoAccessIsEnabledInfoLabel.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._lblUpdatedLibrariesText, "_lblUpdatedLibrariesText");
            this._lblUpdatedLibrariesText.BackColor = System.Drawing.SystemColors.Control;
            this._lblUpdatedLibrariesText.FlatAppearance.BorderSize = 0;
            this._lblUpdatedLibrariesText.Image = Strings.Warning;
            this._lblUpdatedLibrariesText.Name = "_lblUpdatedLibrariesText";
            this._toolTipProvider.SetToolTip(this._lblUpdatedLibrariesText, resources.GetString("_lblUpdatedLibrariesText.ToolTip"));
            this._lblUpdatedLibrariesText.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._lblDisappearedSignaturesText, "_lblDisappearedSignaturesText");
            this._lblDisappearedSignaturesText.BackColor = System.Drawing.SystemColors.Control;
            this._lblDisappearedSignaturesText.FlatAppearance.BorderSize = 0;
            this._lblDisappearedSignaturesText.Image = Strings.Warning;
            this._lblDisappearedSignaturesText.Name = "_lblDisappearedSignaturesText";
            this._toolTipProvider.SetToolTip(this._lblDisappearedSignaturesText, resources.GetString("_lblDisappearedSignaturesText.ToolTip"));
            this._lblDisappearedSignaturesText.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._lblUpdatedLibariesUpdateButton, "_lblUpdatedLibariesUpdateButton");
            this._lblUpdatedLibariesUpdateButton.Name = "_lblUpdatedLibariesUpdateButton";
            this._toolTipProvider.SetToolTip(this._lblUpdatedLibariesUpdateButton, resources.GetString("_lblUpdatedLibariesUpdateButton.ToolTip"));
            this._lblUpdatedLibariesUpdateButton.UseVisualStyleBackColor = true;
            this._lblUpdatedLibariesUpdateButton.Click += new System.EventHandler(this._lblUpdatedLibariesUpdateButton_Click);

            resources.ApplyResources(this._lblDisappearedSignaturesButton, "_lblDisappearedSignaturesButton");
            this._lblDisappearedSignaturesButton.Name = "_lblDisappearedSignaturesButton";
            this._toolTipProvider.SetToolTip(this._lblDisappearedSignaturesButton, resources.GetString("_lblDisappearedSignaturesButton.ToolTip"));
            this._lblDisappearedSignaturesButton.UseVisualStyleBackColor = true;
            this._lblDisappearedSignaturesButton.Click += new System.EventHandler(this._lblDisappearedSignaturesButton_Click);

            resources.ApplyResources(this._lblSymbolConfigObjectNotWriteableText, "_lblSymbolConfigObjectNotWriteableText");
            this._lblSymbolConfigObjectNotWriteableText.BackColor = System.Drawing.SystemColors.Control;
            this._lblSymbolConfigObjectNotWriteableText.FlatAppearance.BorderSize = 0;
            this._lblSymbolConfigObjectNotWriteableText.Image = Strings.Warning;
            this._lblSymbolConfigObjectNotWriteableText.Name = "_lblSymbolConfigObjectNotWriteableText";
            this._lblSymbolConfigObjectNotWriteableText.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._lblRefreshHint, "_lblRefreshHint");
            this._lblRefreshHint.Controls.Add(this._lblRefreshHintBuildButton, 0, 0);
            this._lblRefreshHint.Controls.Add(this._lblRefreshHintText, 0, 0);
            this._lblRefreshHint.Controls.Add(this._lblRefreshHintDetailsButton, 2, 0);
            this._lblRefreshHint.Name = "_lblRefreshHint";

            resources.ApplyResources(this._lblRefreshHintBuildButton, "_lblRefreshHintBuildButton");
            this._lblRefreshHintBuildButton.Image = Strings.Build;
            this._lblRefreshHintBuildButton.Name = "_lblRefreshHintBuildButton";
            this._lblRefreshHintBuildButton.UseVisualStyleBackColor = true;
            this._lblRefreshHintBuildButton.Click += new System.EventHandler(this._BuildToolStripButton_Click);

            resources.ApplyResources(this._lblRefreshHintDetailsButton, "_lblRefreshHintDetailsButton");
            this._lblRefreshHintDetailsButton.Name = "_lblRefreshHintDetailsButton";
            this._lblRefreshHintDetailsButton.UseVisualStyleBackColor = true;
            this._lblRefreshHintDetailsButton.Click += new System.EventHandler(this._lblRefreshHintDetailsButton_Click);

            resources.ApplyResources(this._lblUpdatedLibrariesMessage, "_lblUpdatedLibrariesMessage");
            this._lblUpdatedLibrariesMessage.Controls.Add(this._lblUpdatedLibariesUpdateButton, 0, 0);
            this._lblUpdatedLibrariesMessage.Controls.Add(this._lblUpdatedLibrariesText, 0, 0);
            this._lblUpdatedLibrariesMessage.Name = "_lblUpdatedLibrariesMessage";

            resources.ApplyResources(this._lblDisappearedSignaturesMessage, "_lblDisappearedSignaturesMessage");
            this._lblDisappearedSignaturesMessage.Controls.Add(this._lblDisappearedSignaturesButton, 0, 0);
            this._lblDisappearedSignaturesMessage.Controls.Add(this._lblDisappearedSignaturesText, 0, 0);
            this._lblDisappearedSignaturesMessage.Name = "_lblDisappearedSignaturesMessage";

            resources.ApplyResources(this._lblSymbolConfigObjectNotWriteable, "_lblSymbolConfigObjectNotWriteable");
            this._lblSymbolConfigObjectNotWriteable.Controls.Add(this._lblSymbolConfigObjectNotWriteableButton, 1, 0);
            this._lblSymbolConfigObjectNotWriteable.Controls.Add(this._lblSymbolConfigObjectNotWriteableText, 0, 0);
            this._lblSymbolConfigObjectNotWriteable.Name = "_lblSymbolConfigObjectNotWriteable";

            resources.ApplyResources(this._lblSymbolConfigObjectNotWriteableButton, "_lblSymbolConfigObjectNotWriteableButton");
            this._lblSymbolConfigObjectNotWriteableButton.Name = "_lblSymbolConfigObjectNotWriteableButton";
            this._lblSymbolConfigObjectNotWriteableButton.UseVisualStyleBackColor = true;
            this._lblSymbolConfigObjectNotWriteableButton.Click += new System.EventHandler(this._lblSymbolConfigObjectNotWriteableButton_Click);

            resources.ApplyResources(this._unusedVariablesPanel, "_unusedVariablesPanel");
            this._unusedVariablesPanel.Controls.Add(this._unusedVariablesRemoveButton, 1, 0);
            this._unusedVariablesPanel.Controls.Add(this._unusedVariablesLabel, 0, 0);
            this._unusedVariablesPanel.Name = "_unusedVariablesPanel";

            resources.ApplyResources(this._unusedVariablesRemoveButton, "_unusedVariablesRemoveButton");
            this._unusedVariablesRemoveButton.Name = "_unusedVariablesRemoveButton";
            this._unusedVariablesRemoveButton.UseVisualStyleBackColor = true;
            this._unusedVariablesRemoveButton.Click += new System.EventHandler(this._unusedVariablesRemoveButton_Click);

            resources.ApplyResources(this._unusedVariablesLabel, "_unusedVariablesLabel");
            this._unusedVariablesLabel.BackColor = System.Drawing.SystemColors.Control;
            this._unusedVariablesLabel.FlatAppearance.BorderSize = 0;
            this._unusedVariablesLabel.Image = Strings.Warning;
            this._unusedVariablesLabel.Name = "_unusedVariablesLabel";
            this._unusedVariablesLabel.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._unusedIosPanel, "_unusedIosPanel");
            this._unusedIosPanel.Controls.Add(this._unusedIosRemoveButton, 1, 0);
            this._unusedIosPanel.Controls.Add(this._unusedIosLabel, 0, 0);
            this._unusedIosPanel.Controls.Add(this._unusedIosForceMappingButton, 2, 0);
            this._unusedIosPanel.Name = "_unusedIosPanel";

            resources.ApplyResources(this._unusedIosRemoveButton, "_unusedIosRemoveButton");
            this._unusedIosRemoveButton.Name = "_unusedIosRemoveButton";
            this._unusedIosRemoveButton.UseVisualStyleBackColor = true;
            this._unusedIosRemoveButton.Click += new System.EventHandler(this._unusedIosRemoveButton_Click);

            resources.ApplyResources(this._unusedIosLabel, "_unusedIosLabel");
            this._unusedIosLabel.BackColor = System.Drawing.SystemColors.Control;
            this._unusedIosLabel.FlatAppearance.BorderSize = 0;
            this._unusedIosLabel.Image = Strings.Warning;
            this._unusedIosLabel.Name = "_unusedIosLabel";
            this._unusedIosLabel.UseVisualStyleBackColor = false;

            resources.ApplyResources(this._unusedIosForceMappingButton, "_unusedIosForceMappingButton");
            this._unusedIosForceMappingButton.Name = "_unusedIosForceMappingButton";
            this._unusedIosForceMappingButton.UseVisualStyleBackColor = true;
            this._unusedIosForceMappingButton.Click += new System.EventHandler(this._unusedIosForceMappingButton_Click);

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this._lblDownloadHint);
            this.Controls.Add(this._unusedIosPanel);
            this.Controls.Add(this._unusedVariablesPanel);
            this.Controls.Add(this._lblSymbolConfigObjectNotWriteable);
            this.Controls.Add(this._lblDisappearedSignaturesMessage);
            this.Controls.Add(this._lblUpdatedLibrariesMessage);
            this.Controls.Add(this._directIoAccessIsEnabledInfoLabel);
            this.Controls.Add(this._unknownLayoutCalculatorLabel);
            this.Controls.Add(this._lblRefreshHint);
            this.Controls.Add(this._compileContextErrorMessageLabel);
            this.Controls.Add(this._topToolStrip);
            this.Name = "SymbolConfigEditor";
            this._topToolStrip.ResumeLayout(false);
            this._topToolStrip.PerformLayout();
            this._lblRefreshHint.ResumeLayout(false);
            this._lblRefreshHint.PerformLayout();
            this._lblUpdatedLibrariesMessage.ResumeLayout(false);
            this._lblUpdatedLibrariesMessage.PerformLayout();
            this._lblDisappearedSignaturesMessage.ResumeLayout(false);
            this._lblDisappearedSignaturesMessage.PerformLayout();
            this._lblSymbolConfigObjectNotWriteable.ResumeLayout(false);
            this._lblSymbolConfigObjectNotWriteable.PerformLayout();
            this._unusedVariablesPanel.ResumeLayout(false);
            this._unusedVariablesPanel.PerformLayout();
            this._unusedIosPanel.ResumeLayout(false);
            this._unusedIosPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
