/*
 * Shows a composer tree, a connection panel and a config tree for the primary project, in that
 * order from left to right. Each tree is backed by its own MappingViewModel, and a
 * ConnectionsModel draws the links between them into the MappingControl. Dragging a node onto the
 * other tree, or one composer node onto another, is checked in DragOver. DragDrop then applies it
 * as an ActionChangeLink and records it in an undo manager, and Delete, Ctrl+Z and Ctrl+Y unlink,
 * undo and redo. Selecting a node selects its linked nodes in the opposite tree, and a 50 ms timer
 * plus project and module change events keep the connections redrawn and refilled. Window geometry
 * is restored from UserOptions on load and saved back on close.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer
{
    [AssociatedOnlineHelpTopic("core.ApplicationComposer.Composer.chm::/ac_map_channels_for_IOconfig.htm")]
    public partial class MappingDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// The ComponentManager uses this id in OnLoad to create the undo manager instance.
        /// </summary>
        internal static readonly Guid UNDO_MANAGER = new Guid("{80B00ACE-B8B1-454a-83F8-F96F29308EC6}");

        /// <summary>
        /// Built with the flag true and bound to _treeConfig; its DevPath2Node map is walked in
        /// UpdateSelections.
        /// </summary>
        MappingViewModel _modelConfig=null;
        MappingViewModel _modelComposer=null;
        /// <summary>
        /// Null until OnLoad builds it for a primary project. OnTick checks for null, and the
        /// refill handlers let any exception fall into their empty catch.
        /// </summary>
        ConnectionsModel _connection=null;
        /// <summary>
        /// Stays null when there is no primary project at load; only the Ctrl+Z and Ctrl+Y paths
        /// test for that.
        /// </summary>
        IUndoManager _undoManager = null;
        /// <summary>
        /// Shared by all instances. OnHandleCreated sets it and OnHandleDestroyed clears it, so at
        /// most one dialog has a window handle at a time.
        /// </summary>
        static private bool s_bOneInstanceVisible = false;
        /// <summary>
        /// Static and created anew in each OnLoad that finds a primary project; OnHandleDestroyed
        /// detaches this dialog's Tick handler from it.
        /// </summary>
        static private System.Windows.Forms.Timer s_timer;
        /// <summary>
        /// Re-entrancy guard. Changing the selection of one tree from the other tree's handler
        /// raises SelectionChanged again, and this flag makes that nested call return at once.
        /// </summary>
        bool _bIgnoreEvent = false;

		public MappingDialog()
		{
			InitializeComponent();

            // These minimum sizes are in pixels. The composer pane keeps at least 200 and the
            // connection-plus-config side at least 250; inside that side the connection panel
            // keeps at least 50 and the config tree at least 200.
            _configPanel.Panel1MinSize = 200;
			_configPanel.Panel2MinSize = 250;

			_projectPanel.Panel1MinSize = 50;
			_projectPanel.Panel2MinSize = 200;

			// The trees lose their own Fixed3D borders because the enclosing panel1 already draws
			// one.
			_treeComposer.BorderStyle = BorderStyle.None;
			_treeConfig.BorderStyle = BorderStyle.None;
		}

        internal static bool OneInstanceVisible
        {
            get { return s_bOneInstanceVisible; }
        }

        /// <summary>
        /// The check runs before the flag is set, so a second dialog fails while creating its
        /// handle and the first one's state stays unchanged. The project-switch subscription made
        /// here is removed in OnHandleDestroyed.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            if (s_bOneInstanceVisible)
                throw new InvalidOperationException("Only one instance of dialog must appear at the same time.");

            s_bOneInstanceVisible = true;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Removing a handler with a new delegate works because delegates compare equal when
            // their target and method are the same.
            s_bOneInstanceVisible = false;
            if (s_timer != null)
                s_timer.Tick -= new EventHandler(OnTick);

            SystemInstances.Engine.Projects.PrimaryProjectSwitched -= new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
            IProject aPrj = Common.PrimaryProject();
            if (aPrj != null)
            {
                IProjectStructure ps = OH.OM.GetProjectStructure(aPrj.Handle);
                ps.Changed -= new EventHandler<PSChangedEventArgs>(OnProjectStructureChanged);
            }

            // OnFormClosed also removes this handler; removing a handler that is no longer
            // attached has no effect.
            ModuleRepository.Singleton.ModulesChanged -= new Proc1<IModuleRepository>(OnModuleDeclarationsChanged);
            base.OnHandleDestroyed(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            Point aLocation = UserOptions.ConfigWindowPosition;
            // -1 in either coordinate marks a position that was never saved, so the window then
            // keeps its default location. The size is applied every time.
            if (aLocation.X != -1 && UserOptions.ConfigWindowPosition.Y != -1)
            {
                Location = UserOptions.ConfigWindowPosition;
            }
            Size = UserOptions.ConfigWindowSize;

            // A splitter distance of 0 means no value was saved, and the designer layout stays in
            // place.
            if (UserOptions.ConfigSplitSize1 != 0)
            {
                _configPanel.SplitterDistance = UserOptions.ConfigSplitSize1;
            }

            if (UserOptions.ConfigSplitSize2 != 0)
            {
                _projectPanel.SplitterDistance = UserOptions.ConfigSplitSize2;
            }

            // The saved layout is applied before base.OnLoad, so Load subscribers already see it.
            // The models are built afterwards.
            base.OnLoad(e);

            IProject aPrj = Common.PrimaryProject();
            if (aPrj != null)
            {
                int nHandle = aPrj.Handle;
                _undoManager = (IUndoManager)ComponentManager.Singleton.CreateInstance(UNDO_MANAGER);

                s_timer = new System.Windows.Forms.Timer();
                s_timer.Tick += new EventHandler(OnTick);
                // Ticks about 20 times a second and redraws the connections on every tick, whether
                // anything changed or not.
                s_timer.Interval = 50;
                s_timer.Enabled = true;

                IProjectStructure aPS = OH.OM.GetProjectStructure(nHandle);
                aPS.Changed += new EventHandler<PSChangedEventArgs>(OnProjectStructureChanged);

                ModuleRepository.Singleton.ModulesChanged += new Proc1<IModuleRepository>(OnModuleDeclarationsChanged);

                // If building a model throws, the empty catch leaves _connection null or unfilled.
                // The dialog then shows no links, and OnTick does nothing while _connection is
                // null.
                try
                {
                    // The boolean picks the config role (true) or the composer role (false), and
                    // each model is also handed the tree it fills.
                    _modelConfig = new MappingViewModel(nHandle, _treeConfig, true);
                    _treeConfig.Model = _modelConfig;

                    _modelComposer = new MappingViewModel(nHandle, _treeComposer, false);
                    _treeComposer.Model = _modelComposer;

                    // The connection model needs both trees and the panel, so it is created only
                    // after both trees have their models; RefillAll then builds the links from
                    // scratch.
                    _connection = new ConnectionsModel(_treeConfig, _treeComposer, _panelConnections);
                    _connection.RefillAll();
                }
                catch { }
            }


        }

        /// <summary>
        /// Both models were built for the old project's handle, so the dialog closes instead of
        /// rebinding.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            Close();
        }

        /// <summary>
        /// Any module declaration change triggers a full refill instead of an incremental update;
        /// failures are discarded.
        /// </summary>
        private void OnModuleDeclarationsChanged(IModuleRepository mrep)
        {
            try
            {
                _connection.RefillAll();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same full refill for structure changes of the primary project subscribed in OnLoad.
        /// </summary>
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            try
            {
                _connection.RefillAll();
            }
            catch
            {
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // When the window is maximized or minimized, RestoreBounds supplies its normal-state
            // geometry, so the next OnLoad restores a normal window.
            UserOptions.ConfigWindowPosition = this.WindowState == FormWindowState.Normal ? this.Location : this.RestoreBounds.Location;
            if (this.WindowState == FormWindowState.Normal)
            {
                UserOptions.ConfigWindowSize = this.Size;
            }
            else
            {
                UserOptions.ConfigWindowSize = this.RestoreBounds.Size;
            }
            UserOptions.ConfigSplitSize1 = _configPanel.SplitterDistance;
            UserOptions.ConfigSplitSize2 = _projectPanel.SplitterDistance;
            ModuleRepository.Singleton.ModulesChanged -= new Proc1<IModuleRepository>(OnModuleDeclarationsChanged);
        }

        private void _btClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (_connection != null)
                _connection.DrawConnections();
        }

        /// <summary>
        /// Clears DrawSelected on every node known to either model, then marks the selection of
        /// both trees again. It redraws at once instead of waiting for the next timer tick.
        /// </summary>
        private void UpdateSelections()
        {
            foreach (TreeNode aNode in _modelConfig.DevPath2Node.Values)
            {
                aNode.DrawSelected = false;
            }
            foreach (TreeNode aNode in _modelComposer.DevPath2Node.Values)
            {
                aNode.DrawSelected = false;
            }

            TreeNode[] aNodes = this.GetSelectedConfigNodes();
            this.SetSelected(aNodes);
            aNodes = this.GetSelectedComposerNodes();
            this.SetSelected(aNodes);

            _connection.DrawConnections();
        }

        /// <summary>
        /// Only selected nodes with at least one link are marked, together with their links and
        /// those links' links, two hops deep. For example, selecting composer node A linked to
        /// config node X, whose links are A and B, marks A, X and B. An unlinked selected node
        /// stays unmarked.
        /// </summary>
        private void SetSelected(TreeNode[] nodes)
        {
            foreach (TreeNode aNode in nodes)
            {
                if (aNode.LinkedNodes.Count > 0)
                {
                    aNode.DrawSelected = true;
                    foreach (TreeNode aLinked in aNode.LinkedNodes)
                    {
                        aLinked.DrawSelected = true;
                        foreach (TreeNode aSecond in aLinked.LinkedNodes)
                        {
                            aSecond.DrawSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first selected composer node is considered. Each of its linked nodes that has a
        /// view in the config tree gets selected there, and the nested config SelectionChanged
        /// returns early because of the guard. The finally block resets the guard even if something
        /// throws.
        /// </summary>
        private void _treeComposer_SelectionChanged(object sender, EventArgs e)
        {
            if (_bIgnoreEvent)
                return;

            try
            {
                _bIgnoreEvent = true;
                bool bTarget = true;
                TreeNode[] aSourceNodes = this.GetSelectedComposerNodes();
                if (aSourceNodes.Length > 0)
                {
                    TreeNode aSourceNode = aSourceNodes[0];
                    if (aSourceNode != null && aSourceNode.LinkedNodes.Count > 0)
                    {
                        foreach (TreeNode aTargetNode in aSourceNode.LinkedNodes)
                        {
                            TreeTableViewNode aViewNode = _treeConfig.GetViewNode(aTargetNode);
                            if (aViewNode != null)
                            {
                                aViewNode.Selected = true;
                                bTarget = false;
                            }
                        }
                    }
                }
                // If nothing got selected on the config side, the current config selection is
                // dropped. With MultiSelect off, clearing SelectedNodes[0] empties it.
                if (bTarget && _treeConfig.SelectedNodes.Count > 0)
                {
                    _treeConfig.SelectedNodes[0].Selected = false;
                }

                this.UpdateSelections();
            }
            finally
            {
                _bIgnoreEvent = false;
            }
        }

        /// <summary>
        /// Mirror of the composer handler with the two trees swapped.
        /// </summary>
        private void _treeConfig_SelectionChanged(object sender, EventArgs e)
        {
            if (_bIgnoreEvent)
                return;

            try
            {
                _bIgnoreEvent = true;
                bool bTarget = true;
                TreeNode[] aSourceNodes = this.GetSelectedConfigNodes();
                if (aSourceNodes.Length > 0)
                {
                    TreeNode aSourceNode = aSourceNodes[0];
                    if (aSourceNode != null && aSourceNode.LinkedNodes.Count > 0)
                    {
                        foreach (TreeNode aTargetNode in aSourceNode.LinkedNodes)
                        {
                            TreeTableViewNode aViewNode = _treeComposer.GetViewNode(aTargetNode);
                            if (aViewNode != null)
                            {
                                aViewNode.Selected = true;
                                bTarget = false;
                            }
                        }
                    }
                }
                if (bTarget && _treeComposer.SelectedNodes.Count > 0)
                {
                    _treeComposer.SelectedNodes[0].Selected = false;
                }

                this.UpdateSelections();
            }
            finally
            {
                _bIgnoreEvent = false;
            }
        }

        /// <summary>
        /// The model receives the view's selected nodes and decides which editor to open.
        /// </summary>
        private void _treeComposer_DoubleClick(object sender, EventArgs e)
        {
            if (_treeComposer.SelectedNodes.Count > 0)
            {
                _modelComposer.OpenEditor(_treeComposer.SelectedNodes);
            }
        }

        private void _treeConfig_DoubleClick(object sender, EventArgs e)
        {
            if (_treeConfig.SelectedNodes.Count > 0)
            {
                _modelConfig.OpenEditor(_treeConfig.SelectedNodes);
            }
        }

        /// <summary>
        /// Only a config data element can start a drag. The model node itself is the drag payload,
        /// and Link is the only effect offered.
        /// </summary>
        private void _treeConfig_NodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            TreeNode[] aNodes = this.GetSelectedConfigNodes();
            if (aNodes.Length > 0 && aNodes[0] is DataElementNode)
            {
                _treeConfig.DoDragDrop(aNodes[0], DragDropEffects.Link);
            }
        }

        private void _treeComposer_NodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            // Nodes of the top-level POU pool cannot be dragged as link sources.
            TreeNode[] aNodes = this.GetSelectedComposerNodes();
            if (aNodes.Length > 0 && aNodes[0] is ComposerNode)
            {
                if ((aNodes[0] as ComposerNode).TopLevelPOUPool)
                    return;
                _treeConfig.DoDragDrop(aNodes[0], DragDropEffects.Link);
            }
        }

        /// <summary>
        /// GetDragData yields the dragged node and the node under the cursor. Redo performs the
        /// link change, and the action enters the undo history only when Redo reports true. An
        /// exception discards the action silently. A drop arrives only after DragOver has set Link.
        /// </summary>
        private void _treeConfig_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode aSource, aTarget;
            _connection.GetDragData(e, out aSource, out aTarget);

            if (aSource != null && aTarget != null)
            {
                try
                {
                    ActionChangeLink aAction = new ActionChangeLink(aTarget, aSource);
                    if ((bool)aAction.Redo())
                    {
                        _undoManager.AddAction(aAction);
                    }
                }
                catch{}
            }
        }

        private void _treeComposer_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode aSource, aTarget;
            _connection.GetDragData(e, out aSource, out aTarget);

            if (aSource != null && aTarget != null)
            {
                try
                {
                    ActionChangeLink aAction = new ActionChangeLink(aTarget, aSource);
                    if ((bool)aAction.Redo())
                    {
                        _undoManager.AddAction(aAction);
                    }
                }
                catch{}
            }
        }

        /// <summary>
        /// The effect starts as None, so every path that returns early or fails a check refuses the
        /// drop.
        /// </summary>
        private void _treeConfig_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            TreeNode aSource, aTarget;
            _connection.GetDragData(e, out aSource, out aTarget);

            if (aSource != null && aTarget != null && aSource != aTarget)
            {
                // A config data element already linked to a composer node is replaced by that
                // composer node, so the drag moves the existing link to the target element.
                if (aSource is DataElementNode && aTarget is DataElementNode && aSource.LinkedNodes.Count > 0 && aSource.LinkedNodes[0] is ComposerNode)
                {
                    aSource = aSource.LinkedNodes[0];
                }

                // Source and target must match in both the input and the output flag. The composer
                // node's module instance is then found through the root of its stub, and its home
                // location decides the app.
                if (aSource is ComposerNode && aTarget is DataElementNode && aSource.IsInput == aTarget.IsInput && aSource.IsOutput == aTarget.IsOutput)
                {
                    IMetaObjectStub aMS = OH.GetStub(aSource.ProjectHandle, aSource.ObjectGuid);
                    IModuleInstanceObject aIMIO = OH.Resolve<IModuleInstanceObject>(OH.FindRoot(aMS));
                    string str = GenH.GetHomeLocationTL(aIMIO);
                    Guid aGuidSource = Guid.Empty;
                    // A module homed in the "POU Pool" location has no app, so the drop is
                    // refused.
                    if (str != "POU Pool")
                    {
                        aGuidSource = GenH.FindAppByPath(aSource.ProjectHandle, str);
                    }
                    else
                    {
                        return;
                    }
                    // Linking needs two things: the composer IO declaration must accept the
                    // element's type string, and the app found for the source must share its root
                    // object with the target element.
                    if (IOH.TypeMatches(((ComposerNode)aSource).IoDecl, ((DataElementNode)aTarget).DataElement.GetTypeString()) &&
                        OH.FindRoot(OH.GetStub(aSource.ProjectHandle, aGuidSource)).ObjectGuid == OH.FindRoot(OH.GetStub(aTarget.ProjectHandle, aTarget.ObjectGuid)).ObjectGuid)
                    {
                        e.Effect = DragDropEffects.Link;
                    }
                }
            }
        }

        /// <summary>
        /// Handles two cases: a config element dropped on a composer node, and a composer node
        /// dropped on another composer node. Either one can set Link.
        /// </summary>
        private void _treeComposer_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            TreeNode aSource, aTarget;
            _connection.GetDragData(e, out aSource, out aTarget);

            if (aSource != null && aTarget != null && aSource != aTarget)
            {
                // A composer node dragged onto another composer node, whose first link is a data
                // element, stands in for that element. This moves the element's link to the
                // target.
                if (aSource is ComposerNode && aTarget is ComposerNode && aSource.LinkedNodes.Count > 0 && aSource.LinkedNodes[0] is DataElementNode)
                {
                    aSource = aSource.LinkedNodes[0];
                }

                if (aSource is DataElementNode && aTarget is ComposerNode && aSource.IsInput == aTarget.IsInput && aSource.IsOutput == aTarget.IsOutput)
                {
                    // The home location is taken from the target here, because the target is the
                    // composer side.
                    if (((ComposerNode)aTarget).TopLevelPOUPool)
                        return;

                    IMetaObjectStub aMS = OH.GetStub(aTarget.ProjectHandle, aTarget.ObjectGuid);
                    IModuleInstanceObject aIMIO = OH.Resolve<IModuleInstanceObject>(OH.FindRoot(aMS));
                    string str = GenH.GetHomeLocationTL(aIMIO);
                    Guid aGuidTarget = Guid.Empty;
                    if (str != "POU Pool")
                    {
                        aGuidTarget = GenH.FindAppByPath(aSource.ProjectHandle, str);
                    }
                    else
                    {
                        return;
                    }
                    if (IOH.TypeMatches(((ComposerNode)aTarget).IoDecl, ((DataElementNode)aSource).DataElement.GetTypeString()) &&
                        OH.FindRoot(OH.GetStub(aTarget.ProjectHandle, aGuidTarget)).ObjectGuid == OH.FindRoot(OH.GetStub(aSource.ProjectHandle, aSource.ObjectGuid)).ObjectGuid)
                    {
                        e.Effect = DragDropEffects.Link;
                    }
                }
                // Composer-to-composer linking. A source already linked to a composer node is
                // replaced by that node before the checks.
                if (aSource is ComposerNode && aTarget is ComposerNode)
                {
                    if (aSource.LinkedNodes.Count > 0 && aSource.LinkedNodes[0] is ComposerNode)
                    {
                        aSource = aSource.LinkedNodes[0];
                    }

                    // Both flags must differ. For example, source input=true, output=false and
                    // target input=false, output=true gives true; if either pair is equal the
                    // result is false.
                    bool bDifIO = !(aSource.IsInput == aTarget.IsInput) & !(aSource.IsOutput == aTarget.IsOutput);
                    if (bDifIO && IOH.TypeMatches(((ComposerNode)aTarget).IoDecl, ((ComposerNode)aSource).IoDecl.Type))
                    {
                        e.Effect = DragDropEffects.Link;
                    }

                }
            }
        }

        /// <summary>
        /// Converts the selected view nodes to model nodes and drops any that are not TreeNode. An
        /// empty selection yields an empty array, which callers test by Length.
        /// </summary>
        private TreeNode[] GetSelectedConfigNodes()
        {
            ArrayList aLi = new ArrayList();
            foreach (TreeTableViewNode aViewNode in _treeConfig.SelectedNodes)
            {
                TreeNode aModelNode = _treeConfig.GetModelNode(aViewNode) as TreeNode;
                if (aModelNode != null)
                {
                    aLi.Add(aModelNode);
                }
            }
            TreeNode[] aRet = new TreeNode[aLi.Count];
            aLi.CopyTo(aRet);
            return aRet;
        }

        private TreeNode[] GetSelectedComposerNodes()
        {
            ArrayList aLi = new ArrayList();
            foreach (TreeTableViewNode aViewNode in _treeComposer.SelectedNodes)
            {
                TreeNode aModelNode = _treeComposer.GetModelNode(aViewNode) as TreeNode;
                if (aModelNode != null)
                {
                    aLi.Add(aModelNode);
                }
            }
            TreeNode[] aRet = new TreeNode[aLi.Count];
            aLi.CopyTo(aRet);
            return aRet;
        }

        /// <summary>
        /// Handling happens on key release. Delete unlinks the first selected data element by
        /// creating the action with a null partner, and that action is recorded for undo only when
        /// Redo succeeds.
        /// </summary>
        private void _treeConfig_KeyUp(object sender, KeyEventArgs e)
        {
            //delete
            if (e.KeyCode == Keys.Delete)
            {
                TreeNode[] aNodes = this.GetSelectedConfigNodes();
                if (aNodes.Length > 0 && aNodes[0] is DataElementNode)
                {
                    try
                    {
                        ActionChangeLink aAction = new ActionChangeLink(aNodes[0], null);
                        if ((bool)aAction.Redo())
                        {
                            _undoManager.AddAction(aAction);
                        }
                    }
                    catch{}
                }
            }

            if (e.Control && e.KeyCode == Keys.Z && _undoManager != null && _undoManager.CanUndo)
            {
                _undoManager.Undo();
            }
            if (e.Control && e.KeyCode == Keys.Y && _undoManager != null && _undoManager.CanRedo)
            {
                _undoManager.Redo();
            }
        }

        private void _treeComposer_KeyUp(object sender, KeyEventArgs e)
        {
            //delete
            if (e.KeyCode == Keys.Delete)
            {
                TreeNode[] aNodes = this.GetSelectedComposerNodes();
                if (aNodes.Length > 0 && aNodes[0] is ComposerNode)
                {
                    try
                    {
                        ActionChangeLink aAction = new ActionChangeLink(aNodes[0], null);
                        if ((bool)aAction.Redo())
                        {
                            _undoManager.AddAction(aAction);
                        }
                    }
                    catch{}
                }
            }

            if (e.Control && e.KeyCode == Keys.Z && _undoManager != null && _undoManager.CanUndo)
            {
                _undoManager.Undo();
            }
            if (e.Control && e.KeyCode == Keys.Y && _undoManager != null && _undoManager.CanRedo)
            {
                _undoManager.Redo();
            }
        }

        /// <summary>
        /// Fits column 0 to its content plus 20 px. If that is narrower than the control, it widens
        /// the column to the control width minus 20. For example, with a width of 300 and content
        /// of 150, the column becomes 170 and then 280; with content of 400 it stays at 420.
        /// </summary>
        private void _treeComposer_SizeChanged(object sender, EventArgs e)
        {
            if (_treeComposer.Columns.Count > 0)
            {
                _treeComposer.AdjustColumnWidth(0, false);
                _treeComposer.Columns[0].Width += 20;
                if (_treeComposer.Columns[0].Width < _treeComposer.Bounds.Width)
                {
                    _treeComposer.Columns[0].Width = _treeComposer.Bounds.Width - 20;
                }
            }
        }

        private void m_btPrint_Click(object sender, EventArgs e)
        {
            System.Drawing.Printing.PageSettings aPageSettings;
            System.Drawing.Printing.PrinterSettings aPrinterSettings;
            // The stored page and printer settings are loaded first and written back only when the
            // user confirms. Cancelling leaves them unchanged.
            MDOptionsHelper.GetPageAndPrinterSettings(out aPageSettings, out aPrinterSettings);

            PrintDialog dlg = new PrintDialog();
            dlg.AllowPrintToFile = true;
            dlg.AllowSelection = true;
            dlg.AllowSomePages = false;
            dlg.PrinterSettings = aPrinterSettings;

            if (dlg.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
            {
                MDOptionsHelper.SetPageAndPrinterSettings(aPageSettings, dlg.PrinterSettings);
                // The printout covers both trees and the connections between them.
                MDPrintDocument document = new MDPrintDocument(_treeComposer, _treeConfig, _connection);
                document.Print();
            }
        }
	}
}
