/*
 * Shows two trees side by side, composer declarations on the left and I/O configuration data
 * elements on the right, with a MappingControl panel between them where ConnectionsModel draws the
 * links. OnLoad builds one MappingViewModel per tree for the primary project, wires
 * ConnectionsModel to both trees and the panel, and starts a 50 ms timer that redraws the links.
 * Project-structure and module-repository change events refill everything. Drag-drop and the
 * Delete key build ActionChangeLink actions that are applied with Redo and recorded in the undo
 * manager when Redo returns true, and Ctrl+Z and Ctrl+Y undo and redo from either tree. Selecting
 * a linked node in one tree selects its partners in the other and highlights the chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.Composer.Dialogs
{
    [AssociatedOnlineHelpTopic(@"core.ApplicationComposer.Composer.chm::/ac_map_channels_for_IOconfig.htm")]
    public partial class MappingDialog : Form
    {
        /// <summary>
        /// Both models are built in OnLoad from the same project handle; the boolean passed to the
        /// constructor is true for the configuration side and false for the composer side.
        /// </summary>
        private MappingViewModel _modelConfig;
        private MappingViewModel _modelComposer;
        /// <summary>
        /// Null until OnLoad builds it for a primary project; OnTick checks for null, while the
        /// refill handlers rely on their catch blocks.
        /// </summary>
        private ConnectionsModel _connection;
        /// <summary>
        /// Component identifier passed to ComponentManager.CreateInstance in OnLoad to obtain the
        /// undo manager.
        /// </summary>
        internal static readonly Guid UNDO_MANAGER = new Guid(0x80b00ace, 0xb8b1, 0x454a, 0x83, 0xf8, 0xf9, 0x6f, 0x29, 0x30, 0x8e, 0xc6);
        /// <summary>
        /// Stays null when there is no primary project; the Ctrl+Z and Ctrl+Y paths check for null,
        /// while Delete and drop call AddAction inside try blocks.
        /// </summary>
        private IUndoManager _undoManager;
        /// <summary>
        /// Static and replaced by each OnLoad; OnHandleDestroyed detaches this instance's Tick
        /// handler from whichever timer is current.
        /// </summary>
        private static Timer s_timer;
        /// <summary>
        /// Set when a window handle is created and cleared when it is destroyed, so at most one
        /// dialog can hold a handle at a time.
        /// </summary>
        private static bool s_bOneInstanceVisible = false;
        /// <summary>
        /// Blocks re-entry: selecting partner nodes in one tree raises SelectionChanged there, and
        /// that handler returns at once while this is true.
        /// </summary>
        private bool _bIgnoreEvent;
        internal static bool OneInstanceVisible { get { return s_bOneInstanceVisible; } }

        public MappingDialog()
        {
            this.InitializeComponent();
            // Minimum widths: composer tree at least 200 and the right area at least 250, which
            // splits into a connection panel of at least 50 and a config tree of at least 200.
            _configPanel.Panel1MinSize = 200;
            _configPanel.Panel2MinSize = 250;
            _projectPanel.Panel1MinSize = 50;
            _projectPanel.Panel2MinSize = 200;
            // The trees lose their own border because panel1 around them already draws a Fixed3D
            // frame.
            _treeComposer.BorderStyle = BorderStyle.None;
            _treeConfig.BorderStyle = BorderStyle.None;
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            // Checked before the base handle setup, so showing a second dialog throws instead of
            // opening it.
            if (s_bOneInstanceVisible)
                throw new InvalidOperationException("Only one instance of dialog must appear at the same time.");
            s_bOneInstanceVisible = true;
            // Switching the primary project closes the dialog, since both models are bound to the
            // handle of the project that was primary at load.
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            base.OnHandleCreated(e);
        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            s_bOneInstanceVisible = false;
            if (s_timer != null)
                s_timer.Tick -= this.OnTick;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
            // Detaches from the structure of the current primary project; when there is none,
            // nothing is detached here.
            IProject prj = Common.PrimaryProject();
            if (prj != null)
            {
                IProjectStructure ps = OH.OM.GetProjectStructure(prj.Handle);
                ps.Changed -= OnProjectStructureChanged;
            }
            // ModulesChanged is also detached in OnFormClosed.
            ModuleRepository.Singleton.ModulesChanged -= OnModuleDeclarationsChanged;
            base.OnHandleDestroyed(e);
        }
        protected override void OnLoad(EventArgs e)
        {
            // A saved location is applied only when neither coordinate is -1, and a saved splitter
            // distance only when it is non-zero; otherwise the designer values stay.
            if (Properties.Settings.Default.ConfigWindowPosition.X != -1)
                if (Properties.Settings.Default.ConfigWindowPosition.Y != -1)
                    this.Location = Properties.Settings.Default.ConfigWindowPosition;
            this.Size = Properties.Settings.Default.ConfigWindowSize;
            if (Properties.Settings.Default.ConfigSplitSize1 != 0)
                _configPanel.SplitterDistance = Properties.Settings.Default.ConfigSplitSize1;
            if (Properties.Settings.Default.ConfigSplitSize2 != 0)
                _projectPanel.SplitterDistance = Properties.Settings.Default.ConfigSplitSize2;
            // Runs after geometry is restored and before the models are built.
            base.OnLoad(e);
            IProject prj = Common.PrimaryProject();
            if (prj != null)
            {
                int hProject = prj.Handle;
                // The undo manager, timer and change subscriptions are set up before the models;
                // if model construction throws, the empty catch leaves _connection null.
                _undoManager = (IUndoManager)ComponentManager.Singleton.CreateInstance(MappingDialog.UNDO_MANAGER);
                s_timer = new Timer();
                s_timer.Tick += this.OnTick;
                // 50 ms means roughly twenty redraws of the connection lines per second, whether
                // or not anything changed.
                s_timer.Interval = 50;
                s_timer.Enabled = true;
                IProjectStructure ps = OH.OM.GetProjectStructure(hProject);
                ps.Changed += OnProjectStructureChanged;
                ModuleRepository.Singleton.ModulesChanged += OnModuleDeclarationsChanged;
                try
                {
                    _modelConfig = new MappingViewModel(hProject, _treeConfig, true);
                    _treeConfig.Model = _modelConfig;
                    _modelComposer = new MappingViewModel(hProject, _treeComposer, false);
                    _treeComposer.Model = _modelComposer;
                    // Created only after both trees have their models, then filled once; later
                    // refills come from the two change handlers below.
                    _connection = new ConnectionsModel(_treeConfig, _treeComposer, _panelConnections);
                    _connection.RefillAll();
                }
                catch
                {
                }
            }
        }       
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            this.Close();
        }
        /// <summary>
        /// Any change in the module repository rebuilds all links; exceptions, including a null
        /// _connection after a failed load, are swallowed.
        /// </summary>
        private void OnModuleDeclarationsChanged(IModuleRepository mrep)
        {
            try
            {
                _connection.RefillAll();
            }
            catch { }
        }
        /// <summary>
        /// Same full refill for project-structure changes.
        /// </summary>
        private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
        {
            try
            {
                _connection.RefillAll();
            }
            catch { }
        }       
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // When the window is maximized or minimized, RestoreBounds holds the normal-state
            // geometry, so that is what gets saved and restored on the next open.
            Composer.Properties.Settings.Default.ConfigWindowPosition = this.WindowState == FormWindowState.Normal ? this.Location : this.RestoreBounds.Location;
            if (this.WindowState == FormWindowState.Normal)
                Composer.Properties.Settings.Default.ConfigWindowSize = this.Size;
            else
                Composer.Properties.Settings.Default.ConfigWindowSize = this.RestoreBounds.Size;
            Composer.Properties.Settings.Default.ConfigSplitSize1 = _configPanel.SplitterDistance;
            Composer.Properties.Settings.Default.ConfigSplitSize2 = _projectPanel.SplitterDistance;
            // Settings are persisted on every close, after base.OnFormClosed has run.
            Composer.Properties.Settings.Default.Save();
            ModuleRepository.Singleton.ModulesChanged -= OnModuleDeclarationsChanged;
        }
        private void _btClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #region Drawing connections
        private void OnTick(object sender, EventArgs e)
        {
            // The timer redraws unconditionally; selection changes also call DrawConnections
            // directly.
            if (_connection != null)
                _connection.DrawConnections();            
        }
        /// <summary>
        /// Clears the highlight on every node of both models, re-highlights from the current
        /// selection in both trees, then redraws so the change shows without waiting for the timer.
        /// </summary>
        private void UpdateSelections()
        {
            foreach (TreeNode node in _modelConfig.DevPath2Node.Values)
                node.DrawSelected = false;
            foreach(TreeNode node in _modelComposer.DevPath2Node.Values)
                node.DrawSelected = false;
            TreeNode[] nodes = GetSelectedConfigNodes();
            SetSelected(nodes);            
            nodes = GetSelectedComposerNodes();
            SetSelected(nodes);
            _connection.DrawConnections();
        }
        /// <summary>
        /// Highlights two hops out: each selected node that has links, its linked nodes, and their
        /// links. Example: composer node C linked to data element D, which is also linked to
        /// composer node E; selecting C marks C, D and E. A selected node with no links stays
        /// unhighlighted.
        /// </summary>
        private void SetSelected(TreeNode[] nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.LinkedNodes.Count > 0)
                {
                    node.DrawSelected = true;
                    foreach (TreeNode lNode in node.LinkedNodes)
                    {
                        lNode.DrawSelected = true;
                        foreach (TreeNode link in lNode.LinkedNodes)
                            link.DrawSelected = true;
                    }
                }
            }
        }
        #endregion

        #region selection changed
        /// <summary>
        /// Only the first selected composer node is considered; each of its linked nodes that has a
        /// view node in the config tree is selected there.
        /// </summary>
        private void _treeComposer_SelectionChanged(object sender, EventArgs e)
        {
            if (_bIgnoreEvent)
                return;
            try
            {
                // Set before selecting partners and reset in finally, so an exception cannot leave
                // both trees ignoring selection changes.
                this._bIgnoreEvent = true;
                bool bdeselect = true;
                TreeNode[] nodes = this.GetSelectedComposerNodes();
                if (nodes.Length > 0)
                {
                    TreeNode node = nodes[0];
                    if (node != null && node.LinkedNodes.Count > 0)
                    {
                        foreach (TreeNode lNode in node.LinkedNodes)
                        {
                            TreeTableViewNode vn = _treeConfig.GetViewNode(lNode);
                            if (vn != null)
                            {
                                vn.Selected = true;
                                bdeselect = false;
                            }
                        }
                    }
                }
                // With no partner found, the first config selection is cleared so it no longer
                // points at the previous node's link.
                if (bdeselect && _treeConfig.SelectedNodes.Count > 0)
                    _treeConfig.SelectedNodes[0].Selected = false;
                UpdateSelections();
            }
            finally
            {
                _bIgnoreEvent = false;
            }
        }
        /// <summary>
        /// Mirror of the composer handler: the first config node's links are selected in the
        /// composer tree.
        /// </summary>
        private void _treeConfig_SelectionChanged(object sender, EventArgs e)
        {
            if (_bIgnoreEvent)
                return;
            try
            {
                this._bIgnoreEvent = true;
                bool bdeselect = true;
                TreeNode[] nodes = this.GetSelectedConfigNodes();
                if (nodes.Length > 0)
                {
                    TreeNode node = nodes[0];
                    if (node != null && node.LinkedNodes.Count > 0)
                    {
                        foreach (TreeNode lNode in node.LinkedNodes)
                        {
                            TreeTableViewNode vn = _treeComposer.GetViewNode(lNode);
                            if (vn != null)
                            {
                                vn.Selected = true;
                                bdeselect = false;
                            }
                        }
                    }
                }
                if (bdeselect && _treeComposer.SelectedNodes.Count > 0)
                    _treeComposer.SelectedNodes[0].Selected = false;
                UpdateSelections();
            }
            finally
            {
                _bIgnoreEvent = false;
            }
        }
        #endregion

        #region Double Click
        private void _treeComposer_DoubleClick(object sender, EventArgs e)
        {
            // Editing is delegated to the tree's model with the whole selection.
            if (_treeComposer.SelectedNodes.Count > 0)
                _modelComposer.OpenEditor(_treeComposer.SelectedNodes);
        }
        private void _treeConfig_DoubleClick(object sender, EventArgs e)
        {
            if (_treeConfig.SelectedNodes.Count > 0)
                _modelConfig.OpenEditor(_treeConfig.SelectedNodes);
        }
        #endregion
        #region drag and drop
        private void _treeConfig_NodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            // Only a data element can start a drag from the config tree, and only the first
            // selected node is carried.
            TreeNode[] nodes = GetSelectedConfigNodes();
            if (nodes.Length > 0 && nodes[0] is DataElementNode)
                _treeConfig.DoDragDrop(nodes[0], DragDropEffects.Link);
        }
        private void _treeComposer_NodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            TreeNode[] nodes = GetSelectedComposerNodes();
            if (nodes.Length > 0 && nodes[0] is ComposerNode)
                _treeConfig.DoDragDrop(nodes[0], DragDropEffects.Link);
        }
        /// <summary>
        /// GetDragData resolves the dragged node and the node under the cursor. The action is
        /// applied at once with Redo and enters the undo history only when Redo returns true; a
        /// throwing action is dropped.
        /// </summary>
        private void _treeConfig_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode sourceNode, destNode;
            _connection.GetDragData(e, out sourceNode, out destNode);
            if (sourceNode != null && destNode != null)
            {
                try
                {
                    ActionChangeLink action = new ActionChangeLink(destNode, sourceNode);
                    if ((bool)action.Redo())
                        this._undoManager.AddAction(action);
                }
                catch { }
            }
        }
        private void _treeComposer_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode sourceNode, destNode;
            _connection.GetDragData(e, out sourceNode, out destNode);
            if (sourceNode != null && destNode != null)
            {
                try
                {
                    // Same order of arguments as the config drop: target first, dragged node
                    // second.
                    ActionChangeLink action = new ActionChangeLink(destNode, sourceNode);
                    if ((bool)action.Redo())
                        this._undoManager.AddAction(action);
                }
                catch { }
            }
        }
        /// <summary>
        /// Defaults to refusing the drop. A data element already linked to a composer node, dropped
        /// on another data element, counts as moving that link, so the composer node becomes the
        /// source. A link is allowed only when both nodes have the same IsInput and IsOutput flags
        /// and the declaration type matches the element's type string.
        /// </summary>
        private void _treeConfig_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            TreeNode sourceNode, destNode;
            _connection.GetDragData(e, out sourceNode, out destNode);
            if (sourceNode != null && destNode != null && !Object.ReferenceEquals(sourceNode, destNode))
            {
                if (sourceNode is DataElementNode && destNode is DataElementNode && 
                    sourceNode.LinkedNodes.Count > 0 && sourceNode.LinkedNodes[0] is ComposerNode)
                    sourceNode = sourceNode.LinkedNodes[0]; // connection
                if (sourceNode is ComposerNode && destNode is DataElementNode && sourceNode.IsInput == destNode.IsInput 
                    && sourceNode.IsOutput == destNode.IsOutput
                    && IOH.TypeMatches((sourceNode as ComposerNode).IoDecl, (destNode as DataElementNode).DataElement.GetTypeString()))
                    e.Effect = DragDropEffects.Link;
            }
        }
        /// <summary>
        /// The composer tree accepts a data element on a composer node, a composer node already
        /// linked to a data element (replaced by that element), and composer-to-composer links.
        /// </summary>
        private void _treeComposer_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            TreeNode sourceNode, destNode;
            _connection.GetDragData(e, out sourceNode, out destNode);
            if (sourceNode != null && destNode != null && !Object.ReferenceEquals(sourceNode, destNode))
            {
                if (sourceNode is ComposerNode && destNode is ComposerNode &&
                    sourceNode.LinkedNodes.Count > 0 && sourceNode.LinkedNodes[0] is DataElementNode)
                    sourceNode = sourceNode.LinkedNodes[0]; // connection
                // Here the destination's declaration is the one passed to TypeMatches, with the
                // data element's type string.
                if (sourceNode is DataElementNode && destNode is ComposerNode && sourceNode.IsInput == destNode.IsInput 
                    && sourceNode.IsOutput == destNode.IsOutput
                    && IOH.TypeMatches((destNode as ComposerNode).IoDecl, (sourceNode as DataElementNode).DataElement.GetTypeString()))
                    e.Effect = DragDropEffects.Link;
                if (sourceNode is ComposerNode && destNode is ComposerNode)
                {
                    // A source already linked to a composer node is replaced by that partner
                    // before the direction test.
                    if(sourceNode.LinkedNodes.Count > 0 && sourceNode.LinkedNodes[0] is ComposerNode)
                        sourceNode = sourceNode.LinkedNodes[0];
                    // The non-short-circuit & still yields true only when both flags differ: a
                    // source with IsInput true and IsOutput false onto a destination with false
                    // and true passes; a same-direction pair fails.
                    bool bEqual =  !(sourceNode.IsInput == destNode.IsInput) & !(sourceNode.IsOutput == destNode.IsOutput);// connected nodes allowed
                    if (bEqual && IOH.TypeMatches((destNode as ComposerNode).IoDecl, (sourceNode as ComposerNode).IoDecl.Type))
                        e.Effect = DragDropEffects.Link;
                }
            }
        }
        #endregion
        #region Keyboard
        /// <summary>
        /// Maps the selected view nodes back to model TreeNodes and skips any that are not
        /// TreeNodes; with no selection it returns an empty array.
        /// </summary>
        private TreeNode[] GetSelectedConfigNodes()
        {
            ArrayList al = new ArrayList();
            foreach (TreeTableViewNode node in _treeConfig.SelectedNodes)
            {
                TreeNode tnode = _treeConfig.GetModelNode(node) as TreeNode;
                if (tnode != null)
                    al.Add(tnode);
            }
            TreeNode[] nodes = new TreeNode[al.Count];
            al.CopyTo(nodes);
            return nodes;
        }
        private TreeNode[] GetSelectedComposerNodes()
        {
            ArrayList al = new ArrayList();
            foreach (TreeTableViewNode node in _treeComposer.SelectedNodes)
            {
                TreeNode tnode = _treeComposer.GetModelNode(node) as TreeNode;
                if (tnode != null)
                    al.Add(tnode);
            }
            TreeNode[] nodes = new TreeNode[al.Count];
            al.CopyTo(nodes);
            return nodes;
        }
        private void _treeConfig_KeyUp(object sender, KeyEventArgs e)
        {
            // Delete clears the link of the first selected data element by passing null as the
            // second node to ActionChangeLink.
            if (e.KeyCode == Keys.Delete)
            {
                TreeNode[] nodes = GetSelectedConfigNodes();
                if (nodes.Length > 0 && nodes[0] is DataElementNode)
                {
                    try
                    {
                        ActionChangeLink a = new ActionChangeLink(nodes[0], null);
                        if ((bool)a.Redo())
                            this._undoManager.AddAction(a);
                    }
                    catch { }
                }
            }
            // Ctrl+Z and Ctrl+Y are handled on key release in both trees, so undo and redo work
            // whichever tree has focus.
            if (e.Control && e.KeyCode == Keys.Z)
            {
                if(_undoManager != null && _undoManager.CanUndo)
                    _undoManager.Undo();
            }
            if (e.Control && e.KeyCode == Keys.Y)
            {
                if (_undoManager != null && _undoManager.CanRedo)
                    _undoManager.Redo();
            }
        }
        private void _treeComposer_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                TreeNode[] nodes = GetSelectedComposerNodes();
                // Delete on the composer side acts only when the first selected node is a
                // ComposerNode.
                if (nodes.Length > 0 && nodes[0] is ComposerNode)
                {
                    try
                    {
                        ActionChangeLink action = new ActionChangeLink(nodes[0], null);
                        if ((bool)action.Redo())
                            this._undoManager.AddAction(action);
                    }
                    catch { }
                }
            }
            if (e.Control && e.KeyCode == Keys.Z)
            {
                if (_undoManager != null && _undoManager.CanUndo)
                    _undoManager.Undo();
            }
            if (e.Control && e.KeyCode == Keys.Y)
            {
                if (_undoManager != null && _undoManager.CanRedo)
                    _undoManager.Redo();
            }
        }
        #endregion
        #region WrokArouns
        /// <summary>
        /// Sizes the first column to its content plus 20 px, then widens it to the control width
        /// minus 20 if narrower. Example: control 300 wide, content 150 gives 170, then 280;
        /// content 400 gives 420, which stays.
        /// </summary>
        private void _treeComposer_SizeChanged(object sender, EventArgs e)
        {
            if (_treeComposer.Columns.Count > 0)
            {
                _treeComposer.AdjustColumnWidth(0, false);
                _treeComposer.Columns[0].Width += 20;
                if (_treeComposer.Columns[0].Width < _treeComposer.Bounds.Width)
                    _treeComposer.Columns[0].Width = _treeComposer.Bounds.Width - 20;
            }
        }
        #endregion
    }
}
