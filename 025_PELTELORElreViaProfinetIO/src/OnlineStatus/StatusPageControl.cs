/*
 * Shows a device connector's alarm list and its diagnosis for each submodule in two tree-table
 * views, with the work done by a DiagController. The two-argument constructor builds the
 * controller and the column models. Setting ConnectorEditorFrame then registers the controller
 * with the device object and connector. Only after that can DiagFactory reach the GSDML through
 * the frame's Editor, so DisplayAlarms and DisplayDiag depend on that order. Each display method
 * clears its model's root nodes before rebuilding inside a BeginUpdate/EndUpdate pair, and
 * Unregister detaches the controller again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProfinetIO.OnlineServices;
using PELTELOR.ElreVia.ProfinetIO.PNStructures;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    public class StatusPageControl : UserControl, IStatusPageAdditionalControl
    {
        /// <summary>
        /// Created in the constructor with this control and registered only when
        /// ConnectorEditorFrame is set; the acknowledge button and Unregister both go through it.
        /// </summary>
        private DiagController controller;
        IDeviceObject deviceObject;
        IConnector connector;
        /// <summary>
        /// Models for the two views; their columns are fixed in the constructor and only their root
        /// nodes change afterwards.
        /// </summary>
        DefaultTreeTableModel alarmModel = new DefaultTreeTableModel();
        DefaultTreeTableModel diagModel = new DefaultTreeTableModel();
        /// <summary>
        /// Set by the framework; DiagFactory reads its Editor, so it must be set before any display
        /// call.
        /// </summary>
        IConnectorEditorFrame _ConnectorEditorFrame;
        /// <summary>
        /// Built on first use by DiagFactory and then kept for the life of the control.
        /// </summary>
        DiagMessageFactory _DiagFactory = null;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        public PELTELOR.ElreVia.Controls.Controls.TreeTableView _alarmView;
        private System.Windows.Forms.Button ackButton;
        private Label _diagTableLabel;
        private Label _DiagnosisDataLabel;
        private ErrorProvider errorProvider;
        public TreeTableView diagView;

        /// <summary>
        /// Builds only the designer layout and leaves controller, device object and connector
        /// unset; the two-argument constructor is the one that prepares them.
        /// </summary>
        public StatusPageControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the designer constructor first, because the views it creates must exist before
        /// the models are assigned to them below.
        /// </summary>
        public StatusPageControl(IDeviceObject deviceObject, IConnector connector)
            : this()
        {
            this.deviceObject = deviceObject;
            this.connector = connector;
            // setup controller: register eventhandlers etc.
            this.controller = new DiagController(this);
            // setup alarm table: add timestamp and message column
            alarmModel.AddColumn(Strings.DiagColumn_Sequence,    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            alarmModel.AddColumn(Strings.DiagColumn_Time,        HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            alarmModel.AddColumn(Strings.DiagColumn_AlarmType,   HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            alarmModel.AddColumn(Strings.DiagColumn_Message, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The model is assigned after its four columns exist, so the width pass that follows
            // covers all of them.
            _alarmView.Model = alarmModel;
            AdjustColumnWidths(_alarmView);

            // setup diagnostics view with module and description
            diagModel.AddColumn(DiagRes.ColumnModule, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            // The diagnosis view has a single module column and hides the plus/minus buttons and
            // root lines, since DisplayDiag expands every node anyway.
            diagView.Model = diagModel;
            diagView.ShowPlusMinus = false;
            diagView.ShowRootLines = false;
            AdjustColumnWidths(diagView);
         }

        /// <summary>
        /// unregister (all) eventhandlers
        /// </summary>
        internal void Unregister()
        {
            // The factory calls this from the control's Disposed event, so the controller's
            // handlers are removed when the page goes away.
            this.controller.Unregister();
        }

        private void ackButton_Click(object sender, System.EventArgs e)
        {
            // Clearing is left to the controller; the button itself is enabled or disabled only by
            // DisplayAlarms.
            this.controller.ClearAlarms();
        }

        #region  IStatusPageAdditionalControl Members ----------------------------------------------------

        public int ConnectorId
        {
            get;
            set;
        }

        /// <summary>
        /// Called by the framework after instantiation.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return this._ConnectorEditorFrame; }
            // Registration happens here and not in the constructor, so the controller starts only
            // once the frame that DiagFactory needs is available; setting the frame again
            // registers again.
            set
            {
                _ConnectorEditorFrame = value;
                this.controller.Register(this.deviceObject, this.connector);
            }
        }

        public System.Windows.Forms.UserControl GetControl()
        {
            return this;
        }
        #endregion

        #region private methods ----------------------------------------------------

        /// <summary>
        /// Loads the device's GSDML profile through the frame's Editor on first read and wraps it
        /// in a DiagMessageFactory; later reads return that same instance even if the frame
        /// changes.
        /// </summary>
        internal DiagMessageFactory DiagFactory
        {
            get
            {
                if (_DiagFactory == null)
                {
                    GSDML.ISO15745Profile gsdml = GsdmlBuffer.GetGsdml(this.ConnectorEditorFrame.Editor, this.deviceObject);
                    _DiagFactory = new DiagMessageFactory(gsdml);
                }
                return _DiagFactory;
            }
        }

        /// <summary>
        /// Rebuilds the alarm table in the order of the list; a null or empty list leaves the table
        /// empty and the acknowledge button disabled.
        /// </summary>
        internal void DisplayAlarms(List<AlarmNotification> alarms)
        {
            // Fetched before BeginUpdate, so if loading the GSDML throws, the view has not yet
            // been put into update mode.
            DiagMessageFactory diagFactory = this.DiagFactory;

            _alarmView.BeginUpdate();
            try
            {
                // Clearing first makes each call replace the previous alarm set instead of adding
                // to it.
                alarmModel.ClearRootNodes();	// just to be sure
                if (alarms != null)
                {
                    AlarmNode lastNode = null;
                    foreach (AlarmNotification alarm in alarms)
                    {
                        // An alarm whose node fails to build or insert is skipped and the rest are
                        // still shown; lastNode ends up as the last node constructed.
                        try
                        {
                            // create node for alarm
                            lastNode = new AlarmNode(alarm, alarmModel, alarmModel.Sentinel);
                            lastNode.DiagFactory = diagFactory;
                            alarmModel.AddRootNode(lastNode);
                        }
                        catch (Exception) { }
                    }
                    AdjustColumnWidths(_alarmView);
                    // Selects and focuses the final alarm of the list; with three alarms, the
                    // third row ends up selected.
                    if (lastNode != null)
                    {
                        TreeTableViewNode viewNode = _alarmView.GetViewNode(lastNode);
                        if (viewNode != null)
                        {
                            viewNode.Selected = true;
                            viewNode.Focus(0,true);
                        }
                    }
                }
            }
            finally
            {
                _alarmView.EndUpdate();
                // Runs in finally, so the button matches the table even when building failed; it
                // is enabled only when at least one alarm row exists.
                ackButton.Enabled = alarmModel.Sentinel.ChildCount > 0;
            }
        }

        /// <summary>
        /// Fits every column, index 0 to Count-1, by passing true to AdjustColumnWidth for each.
        /// </summary>
        public void AdjustColumnWidths(TreeTableView view)
        {
            for (int i = 0; i < view.Columns.Count; ++i)
            {
                view.AdjustColumnWidth(i, true);
            }
        }

        /// <summary>
        /// An empty list makes DisplayDiag draw the module and configured submodules with no
        /// diagnosis entries, while null only empties the table.
        /// </summary>
        internal void ClearDiag(bool showModuleState)
        {
            if (showModuleState)
                DisplayDiag(new List<DiagnosisData>());   // just the module state ...
            else
                DisplayDiag(null);
        }

        /// <summary>
        /// Rebuilds the diagnosis tree: with a module state, a module node comes first, then one
        /// root node per configured submodule with an optional status child and the messages found
        /// for its slot and subslot. A null list only clears the tree and leaves the background
        /// colours unchanged.
        /// </summary>
        internal void DisplayDiag(List<DiagnosisData> diags)
        {
            DiagMessageFactory diagFactory = this.DiagFactory;

            // display the diags
            diagView.BeginUpdate();
            try
            {
                diagModel.ClearRootNodes();	// just to be sure
                if (diags != null)
                {
					// White backgrounds replace the grey that ChangeDeviceState sets for an
					// offline device.
					diagView.BackColor = System.Drawing.Color.White;
					_alarmView.BackColor = System.Drawing.Color.White;

                    List<SubmoduleNode> submoduleNodes = controller.CreateSubmoduleNodes();	// these are all configured submodules
                    ModuleStatusNode moduleNode = null;
                    if (controller.HasModule)
                    {
                        moduleNode = new ModuleStatusNode(controller.ModuleState);
                        this.diagModel.AddRootNode(moduleNode);
                        // States 0 to 3 count as ok here; an ok module gives every listed
                        // submodule a status child, otherwise only submodules whose
                        // CheckNeedStatus is true get one.
                        bool isModuleOk = controller.ModuleState >= 0 && controller.ModuleState <= 3;
                        // Submodules are listed only if the state is above zero or some diagnosis
                        // arrived. With state 0 and an empty list, as ClearDiag(true) can pass,
                        // only the module node appears; with state 2 and no diagnosis, every
                        // submodule is listed with a status child.
                        if ((controller.ModuleState > 0) || (diags.Count > 0))	// modul state is ok and there are no submodule diags -> no error -> inserting nothing
                        {
                            foreach (SubmoduleNode submoduleNode in submoduleNodes)
                            {
                                // Only the first entry matching both slot and subslot is used; a
                                // submodule with no entry gets null and so no messages.
                                DiagnosisData diagData = diags.Find(delegate(DiagnosisData x) { return (x.slot == submoduleNode.Slot) && (x.sublsot == submoduleNode.Submodule.subslotNumber); });	// get diag for configured submodule
                                if (isModuleOk || submoduleNode.CheckNeedStatus())
                                {
                                    // The second argument tells the status node whether diagnosis
                                    // data exists for this submodule.
                                    SubmoduleStatusNode node = new SubmoduleStatusNode(submoduleNode.submoduleState, (diagData != null));
                                    submoduleNode.AddChild(node);
                                }
                                // The status child is added before the messages, so it sits above
                                // them in the expanded tree.
                                this.AddDiag(submoduleNode, diagFactory, diagData);
                                this.diagModel.AddRootNode(submoduleNode);
                            }
                        }
                    }
                    else	// no modul status (because not gettable from gsdml)
                    {
                        // Without a module state there is no module node, and every configured
                        // submodule is listed even for an empty list; CheckNeedStatus alone
                        // decides on the status child.
                        foreach (SubmoduleNode submoduleNode in submoduleNodes)
                        {
                            DiagnosisData diagData = diags.Find(x => (x.slot == submoduleNode.Slot) && (x.sublsot == submoduleNode.Submodule.subslotNumber));
                            if (submoduleNode.CheckNeedStatus())
                            {
                                SubmoduleStatusNode node = new SubmoduleStatusNode(submoduleNode.submoduleState, (diagData != null));
                                submoduleNode.AddChild(node);
                            }
                            this.AddDiag(submoduleNode, diagFactory, diagData);
                            this.diagModel.AddRootNode(submoduleNode);
                        }
                    }
                    // Everything is expanded because the plus/minus buttons were turned off in the
                    // constructor.
                    diagView.ExpandAll();
                    AdjustColumnWidths(diagView);
                }
            }
            finally
            {
                diagView.EndUpdate();
            }
        }

        /// <summary>
        /// Turns one submodule's diagnosis record into child nodes; a null record adds nothing.
        /// </summary>
        private void AddDiag(SubmoduleNode submoduleNode, DiagMessageFactory diagFactory, DiagnosisData diagData)
        {
            if (diagData != null)
            {
                List<ChannelDiagnosisData> channelDiagItems = diagData.channelDiagItems;

                List<DiagMessage> messages = new List<DiagMessage>();
                // One message per channel item, in the record's order, looked up by the factory
                // using the record's API.
                foreach (ChannelDiagnosisData channelData in channelDiagItems)
                {
                    DiagMessage message = diagFactory.GetDiagMessage(diagData.api, channelData);	// get message from gsd
                    messages.Add(message);
                }

                // Manufacturer-specific data is handled only for USI values up to 0x7fff and only
                // when its bytes are present; it then adds one empty DiagMessage after the channel
                // messages.
                if (diagData.usi <= 0x7fff)
                {
                    if (diagData.manfacturerDiag != null)
                    {
                        diagFactory.GetManufacturerSpecificDiag(diagData.api, diagData.usi, diagData.manfacturerDiag);	// fill structure with bytelevel manufacturer specific stuff extracted from byte[]
                        DiagMessage message = new DiagMessage();	// no info from manufacturer specific diag available (for now) for gsd..
                        messages.Add(message);
                    }
                }

                // insert messages
                foreach (DiagMessage diagMessage in messages)
                {
                    // Each message adds its error text and, if present, its help text, followed by
                    // the extended text and help when hasExtDiag is set. Two channel messages, one
                    // with extended diagnosis, give the submodule up to six message nodes in that
                    // order.
                    AddMessage(submoduleNode, diagMessage);
                    if (diagMessage.hasExtDiag)
                        AddExtMessage(submoduleNode, diagMessage);
                }
            }
        }

        /// <summary>
        /// Adds an ErrorText node and, only for non-null help, an ErrorHelp node beside it under
        /// the same parent, then returns the text node.
        /// </summary>
        private ChannelDiagNode AddMessage(DiagNodeBase parentDiagNode, DiagMessage diagMessage)
        {
            ChannelDiagNode diagErrorNode = new ChannelDiagNode();
            diagErrorNode.MessageType = ChannelDiagNode.Type.ErrorText;
            diagErrorNode.MessageText = diagMessage.message;
            parentDiagNode.AddChild(diagErrorNode);
            if (diagMessage.help != null)
            {
                ChannelDiagNode diagHelpNode = new ChannelDiagNode();
                diagHelpNode.MessageType = ChannelDiagNode.Type.ErrorHelp;
                diagHelpNode.MessageText = diagMessage.help;
                parentDiagNode.AddChild(diagHelpNode);
            }
            return diagErrorNode;
        }

        /// <summary>
        /// Same pattern for the extended text and extended help, both typed as ErrorHelp.
        /// </summary>
        private ChannelDiagNode AddExtMessage(DiagNodeBase parentDiagNode, DiagMessage diagMessage)
        {
            ChannelDiagNode diagErrorNode = new ChannelDiagNode();
            diagErrorNode.MessageType = ChannelDiagNode.Type.ErrorHelp;
            diagErrorNode.MessageText = diagMessage.extMessage;
            parentDiagNode.AddChild(diagErrorNode);
            if (diagMessage.extHelp != null)
            {
                ChannelDiagNode diagHelpNode = new ChannelDiagNode();
                diagHelpNode.MessageType = ChannelDiagNode.Type.ErrorHelp;
                diagHelpNode.MessageText = diagMessage.extHelp;
                parentDiagNode.AddChild(diagHelpNode);
            }
            return diagErrorNode;
        }
        #endregion

        #region Display changes
        /// <summary>
        /// Off gives a grey background and every other state white. Off then clears both tables,
        /// NotActive replaces the diagnosis with an error row, Error shows the module-state view
        /// from an empty list, OK clears the diagnosis, and Configured and Diagnosis change only
        /// the colour.
        /// </summary>
        internal void ChangeDeviceState(DiagController.DeviceStates deviceState)
        {
            Color backCol = (deviceState == DiagController.DeviceStates.Off) ? SystemColors.Control : Color.White;
            diagView.BackColor = backCol;
            _alarmView.BackColor = backCol;
            switch (deviceState)
            {
                case DiagController.DeviceStates.Off:
                    this.DisplayAlarms(null);
                    this.ClearDiag(false);							// device offline ( = not exchanging data) -> no diagdata available
                    break;
                case DiagController.DeviceStates.NotActive:
                    this.ShowError(DiagRes.ErrorDeviceNotRunning);	// device not active (stop/exception) -> no diagdata gettable
                    break;
                case DiagController.DeviceStates.Error:
                    this.ClearDiag(true);							// device has problems -> displaying empty diag data (if at all : only module state?)
                    break;
                case DiagController.DeviceStates.OK:
                    this.ClearDiag(false);
                    break;
                case DiagController.DeviceStates.Configured:
                case DiagController.DeviceStates.Diagnosis:
                    break;
            }
        }

        /// <summary>
        /// Replaces the whole diagnosis tree with a single error row that holds the message.
        /// </summary>
        internal void ShowError(string errorMessage)
        {
            this.diagView.BeginUpdate();
            try
            {
                this.diagModel.ClearRootNodes();
                this.diagModel.AddRootNode(new ErrorMessageNode(errorMessage));
                diagView.ExpandAll();
                AdjustColumnWidths(diagView);
            }
            finally
            {
                this.diagView.EndUpdate();
            }
        }

        #endregion

        #region Control --------------------------------

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only when disposing is true; the controller is
            // detached separately through Unregister.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Designer generierter Code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StatusPageControl));
            this._alarmView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.ackButton = new System.Windows.Forms.Button();
            this._diagTableLabel = new System.Windows.Forms.Label();
            this._DiagnosisDataLabel = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.diagView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _alarmView
            // 
            resources.ApplyResources(this._alarmView, "_alarmView");
            this._alarmView.BackColor = System.Drawing.SystemColors.Window;
            this._alarmView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._alarmView.DoNotShrinkColumnsAutomatically = false;
            this._alarmView.ForceFocusOnClick = false;
            this._alarmView.GridLines = true;
            this._alarmView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._alarmView.HideSelection = false;
            this._alarmView.ImmediateEdit = true;
            this._alarmView.Indent = 20;
            this._alarmView.KeepColumnWidthsAdjusted = false;
            this._alarmView.Model = null;
            this._alarmView.MultiSelect = true;
            this._alarmView.Name = "_alarmView";
            this._alarmView.NoSearchStrings = false;
            this._alarmView.OpenEditOnDblClk = true;
            this._alarmView.ReadOnly = false;
            this._alarmView.Scrollable = true;
            this._alarmView.ShowLines = true;
            this._alarmView.ShowPlusMinus = true;
            this._alarmView.ShowRootLines = true;
            this._alarmView.ToggleOnDblClk = false;
            // 
            // ackButton
            // 
            resources.ApplyResources(this.ackButton, "ackButton");
			this.ackButton.Name = "ackButton";
            this.ackButton.UseVisualStyleBackColor = true;
            this.ackButton.Click += new System.EventHandler(this.ackButton_Click);
            // 
            // _diagTableLabel
            // 
            resources.ApplyResources(this._diagTableLabel, "_diagTableLabel");
            this._diagTableLabel.Name = "_diagTableLabel";
            // 
            // _DiagnosisDataLabel
            // 
            resources.ApplyResources(this._DiagnosisDataLabel, "_DiagnosisDataLabel");
            this._DiagnosisDataLabel.Name = "_DiagnosisDataLabel";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // diagView
            // 
            resources.ApplyResources(this.diagView, "diagView");
            this.diagView.BackColor = System.Drawing.SystemColors.Window;
            this.diagView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.diagView.DoNotShrinkColumnsAutomatically = false;
            this.diagView.ForceFocusOnClick = false;
            this.diagView.GridLines = true;
            this.diagView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.diagView.HideSelection = false;
            this.diagView.ImmediateEdit = true;
            this.diagView.Indent = 20;
            this.diagView.KeepColumnWidthsAdjusted = false;
            this.diagView.Model = null;
            this.diagView.MultiSelect = true;
            this.diagView.Name = "diagView";
            this.diagView.NoSearchStrings = false;
            this.diagView.OpenEditOnDblClk = true;
            this.diagView.ReadOnly = false;
            this.diagView.Scrollable = true;
            this.diagView.ShowLines = true;
            this.diagView.ShowPlusMinus = true;
            this.diagView.ShowRootLines = true;
            this.diagView.ToggleOnDblClk = false;
            // 
            // StatusPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.diagView);
            this.Controls.Add(this._DiagnosisDataLabel);
            this.Controls.Add(this._diagTableLabel);
            this.Controls.Add(this.ackButton);
            this.Controls.Add(this._alarmView);
            this.Name = "StatusPageControl";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        #endregion
    }
}
