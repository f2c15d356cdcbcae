/*
 * Shows the trace records held by the editor's trace manager in a tree table. The user can delete
 * a record, or upload it to the device trace when this is a device trace and the editor is online.
 * The constructor builds the controls, binds a RecordSetModel to the tree view and calls Refill.
 * Refill reads the record names, fetches each record and passes the filtered list to the model.
 * Every refill and every selection change runs OnTableViewSelectionChanged, which enables the two
 * links from the selected node's kind and the trace mode. The link handlers read the selection
 * again through GetSelectedNode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Trace.Obsolete.TableModel;
using PELTELOR.ElreVia.TraceObject;
using PELTELOR.ElreVia.Core.Objects;
using System.Linq;

namespace PELTELOR.ElreVia.Trace
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_trace_online_list.htm")]
    [AssociatedOnlineHelpTopic("core.traceeditor.trace.chm::/online_list.htm")]
    public class OnlineListDialog : Form
    {
        private ITraceEditor _editor = null;
        private RecordSetModel _model = null;
        private bool _bDeviceTrace;
        /// <summary>
        /// Reused across refills: Refill clears it and fills it again before handing it to the
        /// model.
        /// </summary>
        private List<TraceRec> _recordList = new List<TraceRec>();

        private Button Finish;
        private TreeTableView _treeTableView;
        private LinkLabel _linkDeleteOnline;
        private LinkLabel _linkLabelUpload;
        private System.ComponentModel.IContainer components = null;

		internal static readonly Guid STATE_GUID = new Guid("{CF492717-3922-4026-946E-3F08298A67E6}");

        public OnlineListDialog(ITraceEditor editor)
        {
            _editor = editor;

            // Must run before the next lines, which use _linkLabelUpload and _treeTableView, both
            // created here.
            InitializeComponent();

            _bDeviceTrace = _editor.IsDeviceTrace();
            // The upload link is visible only for device traces, but OnTableViewSelectionChanged
            // still sets its Enabled state in both modes.
            _linkLabelUpload.Visible = _bDeviceTrace;

            _model				= new RecordSetModel(_treeTableView);
			_treeTableView.Model = _model;
			Refill();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineListDialog));
            this.Finish = new Button();
            this._treeTableView = new TreeTableView();
            this._linkDeleteOnline = new LinkLabel();
            this._linkLabelUpload = new LinkLabel();
            this.SuspendLayout();
            // 
            // Finish
            // 
            resources.ApplyResources(this.Finish, "Finish");
            this.Finish.DialogResult = DialogResult.OK;
            this.Finish.Name = "Finish";
            this.Finish.Click += new EventHandler(this.OnOKClick);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            ((Control)this._treeTableView).BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = ColumnHeaderStyle.None;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = false;
            ((Control)this._treeTableView).Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new EventHandler(this.OnTableViewSelectionChanged);
            // 
            // _linkDeleteOnline
            // 
            resources.ApplyResources(this._linkDeleteOnline, "_linkDeleteOnline");
            this._linkDeleteOnline.Name = "_linkDeleteOnline";
            this._linkDeleteOnline.TabStop = true;
            this._linkDeleteOnline.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkDelete_LinkClicked);
            // 
            // _linkLabelUpload
            // 
            resources.ApplyResources(this._linkLabelUpload, "_linkLabelUpload");
            this._linkLabelUpload.Name = "_linkLabelUpload";
            this._linkLabelUpload.TabStop = true;
            this._linkLabelUpload.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkLabelUpload_LinkClicked);
            // 
            // OnlineListDialog
            // 
            this.AcceptButton = this.Finish;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Finish;
            this.Controls.Add(this._linkLabelUpload);
            this.Controls.Add(this._linkDeleteOnline);
            this.Controls.Add(this._treeTableView);
            this.Controls.Add(this.Finish);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OnlineListDialog";
            this.ShowInTaskbar = false;
            this.Load += new EventHandler(this.OnLoad);
            this.ResumeLayout(false);
        }

        private RecordSetModel GetModel() => _model;

        private TraceManager Manager => _editor.Manager;
        private TreeTableView TreeView => _treeTableView;

        private void Refill() {
			_recordList.Clear();

            // A device trace reads with an empty container name; an application trace reads under
            // the editor's ApplicationPrefix.
            string cont = _editor.IsDeviceTrace() ? "" : _editor.ApplicationPrefix;            
			var packets = Manager.ReadRecordList(cont);
            foreach (string item in packets)
            {                
                // Each listed name is fetched in full so a TraceRec can be built from it, so a
                // list of n names causes n uploads from the manager.
                var t = Manager.UploadRecord(item);
				TraceRec rec = new TraceRec((ITraceRecord6)t, (ITraceSettings2)_editor.TraceSettings);
                // Device traces keep every record. Application traces keep only records whose
                // packet name begins with the prefix, e.g. prefix "App1." keeps "App1.Trace" and
                // drops "App2.Trace".
                if (_editor.IsDeviceTrace() || rec.PacketName.StartsWith(_editor.ApplicationPrefix))
                {
                    // The displayed record name is taken from the packet name.
                    rec.RecordName = rec.PacketName;
                    _recordList.Add(rec);
                }

			}
			_model.Refill(_recordList);
            // Updates the links for the new content; the handler ignores both arguments, so null
            // arguments are accepted.
            OnTableViewSelectionChanged(null, null);
		}

        private void OnLinkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ITraceNode node = GetSelectedNode();
            // Only record nodes can be deleted; other nodes and an empty selection do nothing.
            if (node == null || !node.IsRecord())
                return;
            
            TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
            if (viewNode.NextNode == null && viewNode.PrevNode == null && node.Parent != null)
            {
                TreeTableViewNode parentViewNode = _treeTableView.GetViewNode(node.Parent);
            }
            TraceRec rec = (node as RecordNode).Record;
            try
            {                                			
				// If deleting throws, the logout and the refill are skipped and the exception text
				// is shown as an error.
				Manager.DeletePacket(rec.PacketName);
				LogoutFromEditorByPacketName(rec.PacketName); // just in case someone is uploading...
                Refill();
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }
        }

        private static void LogoutFromEditorByPacketName(string packetName)
        {
            // Checks every open trace editor, not just the one owning this dialog, and logs out
            // each one whose manager works on the deleted packet. Names are compared with ordinal,
            // case-sensitive equality, and editors without a manager are skipped.
            foreach (ITraceEditor editor in APEnvironment.Engine.EditorManager.GetEditors().Where(ed => ed is ITraceEditor))
            {
                if (editor.Manager != null && string.Equals(editor.Manager.PacketName, packetName))
                {
                    editor.Manager.Logout();
                }
            }
        }

        private void OnLinkLabelUpload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Returns without action unless this is a device trace that is currently online, the
            // same condition OnTableViewSelectionChanged uses to enable the link.
            if (!_bDeviceTrace || !_editor.IsOnline())
                return;
            ITraceNode node = GetSelectedNode();
            if (node == null || !node.IsRecord())
                return;
            TraceRec rec = (node as RecordNode).Record;          
            _editor.UploadToDeviceTrace(rec);
        }

        private void OnTableViewSelectionChanged(object sender, EventArgs e)
        {
            // No selection or a non-record node disables both links. A device trace enables
            // delete, and enables upload only while online. An application trace enables delete
            // only for packets under ApplicationPrefix and never enables upload.
            var selNode = GetSelectedNode();
            if (selNode == null)
            {
                _linkDeleteOnline.Enabled = false;
                _linkLabelUpload.Enabled = false;
                return;
            }

            if (!selNode.IsRecord())
            {
                _linkDeleteOnline.Enabled = false;
                _linkLabelUpload.Enabled = false;
                return;
            }

            if (_editor.IsDeviceTrace())
            {
                _linkDeleteOnline.Enabled = true;
                if (_editor.IsOnline()) {
                    _linkLabelUpload.Enabled = true;
                } else 
                    _linkLabelUpload.Enabled = false;
                return;
            }

            if ((selNode as RecordNode).Record.PacketName.StartsWith(_editor.ApplicationPrefix))                
                _linkDeleteOnline.Enabled = true;
            else
                _linkDeleteOnline.Enabled = false;

            _linkLabelUpload.Enabled = false;
        }

        private void OnLoad(object sender, EventArgs e)
        {
            
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // Finish is both AcceptButton and CancelButton, so Enter, Escape and the button all
            // end here with OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private ITraceNode GetSelectedNode()
        {
            // MultiSelect is off, so the first selected view node is the only one; a model node
            // that is not an ITraceNode yields null.
            if (_treeTableView.SelectedNodes.Count == 0)
                return null;
            TreeTableViewNode viewNode = _treeTableView.SelectedNodes[0];
            return _treeTableView.GetModelNode(viewNode) as ITraceNode;
        }
    }
}
