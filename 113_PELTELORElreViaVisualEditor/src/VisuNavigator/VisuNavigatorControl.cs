/*
 * A Windows Forms user control that shows a tree of visualization nodes in an embedded
 * TreeTableView and raises the tree's selection and double-click events as its own. SetContent
 * checks the given object, works out its application context and builds a new VisuModel. The model
 * is first attached to the tree on Load, not in SetContent. Expand and collapse state is kept per
 * PersistenceGuid through OptionHelper as a list of dot-separated node paths. Each expand or
 * collapse rewrites that list, and attaching the model expands everything and then collapses the
 * listed paths, with a flag that keeps this restore from rewriting the list.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualEditor.VisuNavigator
{

    /// <summary>
    /// IVisuNavigator is implemented mostly by passing calls and state through to the embedded tree
    /// view _ttv.
    /// </summary>
    [TypeGuid("{5E1693DA-81D9-4633-A0F4-0561923CD6C5}")]
    public class VisuNavigatorControl : UserControl, IVisuNavigator
    {

        public VisuNavigatorControl()
        {
            InitializeComponent();
        }

        #region Event Handler

        private void _ttv_SelectionChanged(object sender, EventArgs e)
        {
            OnSelectionChanged(e);
        }

        private void _ttv_DoubleClick(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }

        private void _ttv_AfterExpand(object sender, TreeTableViewEventArgs e)
        {
            // Expand and collapse both rebuild the whole stored list; while a restore is running
            // the call returns without doing anything.
            StoreCollapsedNodes();
        }

        private void _ttv_AfterCollapse(object sender, TreeTableViewEventArgs e)
        {
            StoreCollapsedNodes();
        }

        private void VisuNavigatorControl_Load(object sender, EventArgs e)
        {
            // Load is where the model is first attached; before this, SetContent only keeps the
            // model in _model.
            AssignModel();
        }

        #endregion

        private void AssignModel()
        {
            try
            {
                // Updates are suspended inside try/finally so that EndUpdate still runs if
                // attaching the model or restoring state throws.
                _ttv.BeginUpdate();
                _ttv.Model = _model;

                // Restoring needs view nodes for the model, so it must come after Model is set.
                RestoreCollapsedNodes();
            }
            finally
            {
                _ttv.EndUpdate();
            }
        }

        private void RestoreCollapsedNodes()
        {
            try
            {
                // The flag is set before any expand or collapse, so the AfterExpand and
                // AfterCollapse events raised here do not overwrite the stored list while it is
                // still being read.
                _inRestoreCollapsedNodes = true;
                _ttv.BeginUpdate();

                // Expanding everything first means every node whose path is not stored ends up
                // expanded, and only the listed ones are collapsed again.
                _ttv.ExpandAll();

                foreach (string egString in OptionHelper.GetVisuNavigatorCollapsedEntries(this._persistenceGuid))
                {
                    // A stored path that no longer matches any node gives null and is skipped.
                    TreeTableViewNode n = FindNodeByPath(egString);
                    if (n != null)
                    {
                        n.Collapse();
                    }
                }
            }
            finally
            {
                _ttv.EndUpdate();
                _inRestoreCollapsedNodes = false;
            }
        }

        private void StoreCollapsedNodes()
        {
            if (_inRestoreCollapsedNodes)
            {
                return;
            }

            // A fresh list replaces the stored entries each time, so nodes that were expanded
            // again drop out of storage.
            List<string> newCollapsedEntries = new List<string>();
            CollectCollapsedNodes(_ttv.Nodes, newCollapsedEntries);
            OptionHelper.SetVisuNavigatorCollapsedEntries(this._persistenceGuid, newCollapsedEntries.ToArray());
        }

        private void CollectCollapsedNodes(TreeTableViewNodeCollection nodes, List<string> result)
        {
            Debug.Assert(nodes != null, "nodes != null");

            foreach (TreeTableViewNode viewNode in nodes)
            {
                // Recursion only goes through expanded nodes; a collapsed node's subtree is not
                // visited. Example: A expanded, A.B collapsed and A.B.C collapsed gives only
                // "A.B".
                if (viewNode.Expanded)
                {
                    // If the node is expanded we check all of its children
                    CollectCollapsedNodes(viewNode.Nodes, result);
                }
                else
                {
                    VisuNodeBase visuNode = (VisuNodeBase)_ttv.GetModelNode(viewNode);
                    Debug.Assert(visuNode != null, "visuNode != null");

                    result.Add(visuNode.Path);
                }
            }
        }

        private TreeTableViewNode FindNodeByPath(string path)
        {
            Debug.Assert(path != null, "path != null");

            // Resolves one segment per level from the model's sentinel. For example "P.N.V" looks
            // for P among the sentinel's children, then N under P, then V under N, and gives null
            // at the first segment that has no match.
            string[] aOpParts = path.Split('.');
            ITreeTableNode parent = _model.Sentinel;
            foreach (string egOpPart in aOpParts)
            {
                parent = FindNodeByName(egOpPart, parent);
                if (parent == null)
                {
                    return null;
                }
            }
            if (parent == null)
            {
                return null;
            }

            return _ttv.GetViewNode(parent);
        }

        private ITreeTableNode FindNodeByName(string name, ITreeTableNode parent)
        {
            Debug.Assert(name != null, "name != null");
            Debug.Assert(parent != null, "parent != null");

            // The first child whose Text matches is returned, so a later sibling with the same
            // name is never found. Children that are not VisuNodeBase are skipped.
            for (int l = 0; l < parent.ChildCount; l++)
            {
                VisuNodeBase visuNode = parent.GetChild(l) as VisuNodeBase;
                if (visuNode != null && visuNode.Text == name)
                {
                    return visuNode;
                }
            }
            return null;
        }

        #region Class methods

        /// <summary>
        /// Raises the DoubleClick event declared in this class (fed by _ttv's double-click) without
        /// calling the base implementation.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            if (this.DoubleClick != null)
            {
                this.DoubleClick(this, e);
            }
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, e);
            }
        }

        #endregion

        #region IVisuNavigator Members

        /// <summary>
        /// The object must exist in the project. A visual or visual manager object takes its parent
        /// as application context, an application object is its own context, and any other type
        /// throws.
        /// </summary>
        public void SetContent(int projectHandleCtx, Guid objectGuidCtx, VisuNavigatorFilterCallback optFilterCallback)
        {
            if (!SystemInstances.ObjectMgr.ExistsObject(projectHandleCtx, objectGuidCtx))
            {
                throw new InvalidOperationException("VisuNavigatorControl.SetContent called on invalid object");
            }

            IMetaObjectStub mo = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandleCtx, objectGuidCtx);

            if (typeof(PELTELOR.ElreVia.VisualObject.IVisualObject).IsAssignableFrom(mo.ObjectType)
                    || typeof(PELTELOR.ElreVia.VisualObject.IVisualManagerObject).IsAssignableFrom(mo.ObjectType))
            {
                _appContextGuid = mo.ParentObjectGuid;
            }
            else if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(mo.ObjectType))
            {
                _appContextGuid = mo.ObjectGuid;
            }
            else
            {
                throw new InvalidOperationException("VisuNavigatorControl.SetContent called on an unexpected object type: " + mo.ObjectGuid.GetType().Name);
            }

            this._projectHandle = projectHandleCtx;
            this._objectGuid = objectGuidCtx;
            this._optFilterCallback = optFilterCallback;

            // A new model is built on every call and is given this control.
            _model = new VisuModel(this);
            // A non-null Model means Load has already run, so the new model is swapped in
            // directly; this path does not restore collapsed nodes. Otherwise AssignModel attaches
            // the model on Load.
            if (_ttv.Model != null)
            {
                _ttv.Model = _model;
            }
        }

        public VisuNavigatorFilterCallback FilterCallback
        {
            get
            {
                return _optFilterCallback;
            }
        }

        public int ProjectHandle
        {
            get
            {
                return _projectHandle;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return this._objectGuid;
            }
        }

        public Guid ApplicationGuid
        {
            get
            {
                return this._appContextGuid;
            }
        }

        public Control Control
        {
            get
            {
                return this;
            }
        }

        public bool MultiSelect
        {
            get
            {
                return this._ttv.MultiSelect;
            }
            set
            {
                this._ttv.MultiSelect = value;
            }
        }

        public void ExpandAll()
        {
            this._ttv.ExpandAll();
        }

        public void CollapseAll()
        {
            this._ttv.CollapseAll();
        }

        /// <summary>
        /// Key under which the collapsed paths are read on Load and written on each expand or
        /// collapse, so it should be set before the control loads.
        /// </summary>
        public Guid PersistenceGuid
        {
            get
            {
                return this._persistenceGuid;
            }
            set
            {
                this._persistenceGuid = value;
            }
        }

        /// <summary>
        /// Lazy iterator that maps each selected view node back to its model node; the cast throws
        /// if a model node is not a VisuNodeBase.
        /// </summary>
        public IEnumerable<IVisuNavigatorNode> SelectedNodes
        {
            get
            {
                TreeTableViewNodeCollection selectedNodes = this._ttv.SelectedNodes;
                foreach (TreeTableViewNode node in selectedNodes)
                {
                    VisuNodeBase modelNode = (VisuNodeBase)this._ttv.GetModelNode(node);
                    Debug.Assert(modelNode != null, "modelNode != null");
                    yield return modelNode;
                }
            }
        }

        /// <summary>
        /// Null when the tree has no focused node.
        /// </summary>
        public IVisuNavigatorNode FocusedNode
        {
            get
            {
                TreeTableViewNode _ptvn = this._ttv.FocusedNode;
                return _ptvn != null ? (IVisuNavigatorNode)this._ttv.GetModelNode(_ptvn) : null;
            }
        }

        public event EventHandler SelectionChanged;
        public event EventHandler DoubleClick;

        /// <summary>
        /// Throws until SetContent has created a model.
        /// </summary>
        public IEnumerable<IVisuNavigatorNode> AllNodes
        {
            get
            {
                if (_model == null)
                {
                    throw new InvalidOperationException("VisuNavigator not yet initialized");
                }
                return _model.AllNavigatorNodes;
            }
        }

        #endregion

        #region Focus
        /// <summary>
        /// Explicit interface member that forwards to the inherited Control.Focus.
        /// </summary>
        bool IVisuNavigator.Focus()
        {
            return this.Focus();
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Designer setup: the tree starts with no model and multi-select on, and its four events
        /// are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisuNavigatorControl));
            this._ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _ttv
            // 
            this._ttv.BackColor = System.Drawing.SystemColors.Window;
            this._ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this._ttv, "_ttv");
            this._ttv.DoNotShrinkColumnsAutomatically = false;
            this._ttv.ForceFocusOnClick = false;
            this._ttv.GridLines = false;
            this._ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttv.HideSelection = true;
            this._ttv.ImmediateEdit = false;
            this._ttv.Indent = 20;
            this._ttv.KeepColumnWidthsAdjusted = true;
            this._ttv.Model = null;
            this._ttv.MultiSelect = true;
            this._ttv.Name = "_ttv";
            this._ttv.OpenEditOnDblClk = false;
            this._ttv.ReadOnly = false;
            this._ttv.Scrollable = true;
            this._ttv.ShowLines = true;
            this._ttv.ShowPlusMinus = true;
            this._ttv.ShowRootLines = true;
            this._ttv.ToggleOnDblClk = false;
            this._ttv.SelectionChanged += new System.EventHandler(this._ttv_SelectionChanged);
            this._ttv.AfterCollapse += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._ttv_AfterCollapse);
            this._ttv.AfterExpand += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._ttv_AfterExpand);
            this._ttv.DoubleClick += new System.EventHandler(this._ttv_DoubleClick);
            // 
            // VisuNavigatorControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._ttv);
            this.Name = "VisuNavigatorControl";
            this.Load += new System.EventHandler(this.VisuNavigatorControl_Load);
            this.ResumeLayout(false);

        }

        private Controls.Controls.TreeTableView _ttv;
        private VisuNavigatorFilterCallback _optFilterCallback = null;
        private int _projectHandle;                     // set in SetContent
        private Guid _objectGuid;                   // set in SetContent
        private Guid _appContextGuid;               // set in SetContent
        private Guid _persistenceGuid;
        /// <summary>
        /// True only while RestoreCollapsedNodes runs; StoreCollapsedNodes checks it.
        /// </summary>
        private bool _inRestoreCollapsedNodes = false;
        private VisuModel _model;

        private System.ComponentModel.IContainer components = null;

        #endregion
    }

}
