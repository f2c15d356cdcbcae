/*
 * A dialog that shows the user groups of one hotkey in a two-column tree table, with the group
 * name in one column and an operable check box in the other. The constructor builds an
 * AccessRightsModel from the caller's list, which creates one flat root node per entry, and then
 * checks that list against the layer rule. When the user edits a cell, the dialog's AfterEdit
 * handler stores the edited row in the model, and AccessRightsNode.SetValue reads that index to
 * decide which other nodes to adjust. Edited values stay in the nodes until SetNodeToDefault
 * copies them back into the list.
 */
namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    using System;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Controls;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.VisualObject;

    /// <summary>
    /// Dialog to select groups for one hotkey.
    /// </summary>
    public class AccessRightsHotkeyDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the error providers and the tooltip created in InitializeComponent, so disposing
        /// it in Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TreeTableView _ttvElementRights;
        /// <summary>
        /// AutoCheck is false, so clicks do not toggle it. It only shows the layer mode passed to
        /// the constructor.
        /// </summary>
        private CheckBox _BoxStufenModell;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.Button button_ok;

        /// <summary>
        /// The model shown in _ttvElementRights. It is also reached by casting the view's Model in
        /// the AfterEdit handler.
        /// </summary>
        private AccessRightsModel _accesModel;
        /// <summary>
        /// Marks the OK button when the constructor is told that the groups changed.
        /// </summary>
        private ErrorProvider _errorProvider;
        /// <summary>
        /// Marks the layer check box when the initial rights break the order that RightsInHierarchy
        /// checks.
        /// </summary>
        private ErrorProvider _errorProviderHierarchy;
        /// <summary>
        /// A list with the group names and the access Rights for the users.
        /// </summary>
        private List<IVisuAccessRightHotkeyInfo> _groupsAndRights = new List<IVisuAccessRightHotkeyInfo>();
        private Label _labelCheckbox;
        private System.Windows.Forms.ToolTip _toolTipHierarchy;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is only created in InitializeComponent, so it can still be null if
            // disposal happens before initialization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessRightsHotkeyDialog));
            this._ttvElementRights = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._BoxStufenModell = new System.Windows.Forms.CheckBox();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._errorProviderHierarchy = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTipHierarchy = new System.Windows.Forms.ToolTip(this.components);
            this._labelCheckbox = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProviderHierarchy)).BeginInit();
            this.SuspendLayout();
            // 
            // _ttvElementRights
            // 
            this._ttvElementRights.BackColor = System.Drawing.SystemColors.Window;
            this._ttvElementRights.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvElementRights.DoNotShrinkColumnsAutomatically = true;
            this._ttvElementRights.ForceFocusOnClick = false;
            this._ttvElementRights.GridLines = false;
            this._ttvElementRights.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvElementRights.HideSelection = true;
            this._ttvElementRights.ImmediateEdit = true;
            this._ttvElementRights.Indent = 20;
            this._ttvElementRights.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._ttvElementRights, "_ttvElementRights");
            this._ttvElementRights.Model = null;
            this._ttvElementRights.MultiSelect = false;
            this._ttvElementRights.Name = "_ttvElementRights";
            this._ttvElementRights.OpenEditOnDblClk = false;
            this._ttvElementRights.ReadOnly = false;
            this._ttvElementRights.Scrollable = true;
            this._ttvElementRights.ShowLines = true;
            this._ttvElementRights.ShowPlusMinus = true;
            this._ttvElementRights.ShowRootLines = true;
            this._ttvElementRights.AfterEdit += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEditEventHandler(this._ttvElementRights_AfterEdit);
            // 
            // _BoxStufenModell
            // 
            this._BoxStufenModell.AutoCheck = false;
            resources.ApplyResources(this._BoxStufenModell, "_BoxStufenModell");
            this._BoxStufenModell.CausesValidation = false;
            this._BoxStufenModell.Name = "_BoxStufenModell";
            this._BoxStufenModell.TabStop = false;
            this._BoxStufenModell.UseVisualStyleBackColor = true;
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.UseVisualStyleBackColor = true;
            // 
            // button_ok
            // 
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._errorProvider.SetIconAlignment(this.button_ok, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("button_ok.IconAlignment"))));
            this._errorProvider.SetIconPadding(this.button_ok, ((int)(resources.GetObject("button_ok.IconPadding"))));
            resources.ApplyResources(this.button_ok, "button_ok");
            this.button_ok.Name = "button_ok";
            this.button_ok.UseVisualStyleBackColor = true;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _errorProviderHierarchy
            // 
            this._errorProviderHierarchy.ContainerControl = this;
            // 
            // _labelCheckbox
            // 
            resources.ApplyResources(this._labelCheckbox, "_labelCheckbox");
            this._labelCheckbox.ForeColor = System.Drawing.SystemColors.ControlText;
            this._labelCheckbox.Name = "_labelCheckbox";
            // 
            // AccessRightsDialog
            // 
            this.AcceptButton = this.button_ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.Controls.Add(this._labelCheckbox);
            this.Controls.Add(this._BoxStufenModell);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this._ttvElementRights);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessRightsDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProviderHierarchy)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Constructor of the dialog
        /// </summary>
        /// <param name="groupNamesAndRights">A list with the group names and the access Rights for the users.</param>
        /// <param name="bShowErrorProvider">Error notifier</param>
        /// <param name="bHierarchy">Layer model</param>
        public AccessRightsHotkeyDialog(List<IVisuAccessRightHotkeyInfo> groupNamesAndRights, bool bShowErrorProvider, bool bHierarchy)
        {
            // Must run first, because every control field used below is created here.
            InitializeComponent();
            // Keeps the caller's list instance rather than a copy. SetNodeToDefault and
            // GroupsAndRights therefore work on the same list the caller passed in.
            _groupsAndRights = groupNamesAndRights;
            // The model is filled before it is assigned to the view, so the view's first display
            // already has all groups.
            _accesModel = new AccessRightsModel();
            _accesModel.Initialize(_groupsAndRights, bHierarchy);
            _ttvElementRights.Model = _accesModel;
            _BoxStufenModell.Checked = bHierarchy;
            // Only shows a notice and blocks nothing; OK still closes the dialog with
            // DialogResult.OK.
            if (bShowErrorProvider)
                this._errorProvider.SetError(this.button_ok, HotkeysStrings.UserMgmt_GroupsChanged);
            // Checks the incoming data only. Later edits in layer mode are kept in order by
            // AccessRightsNode.SetValue instead.
            if (bHierarchy)
                if (!RightsInHierarchy())
                    this._errorProviderHierarchy.SetError(this._BoxStufenModell, HotkeysStrings.UserMgmt_HierarchyError);
            // The same tooltip is attached to both the check box and its label, so hovering either
            // one shows the explanation.
            this._toolTipHierarchy.SetToolTip(this._BoxStufenModell, HotkeysStrings.UserMgmt_HierarchyTooltip);
            this._toolTipHierarchy.SetToolTip(this._labelCheckbox, HotkeysStrings.UserMgmt_HierarchyTooltip);
        }

        /// <summary>
        /// A list with the group names and the access Rights for the users.
        /// </summary>
        public List<IVisuAccessRightHotkeyInfo> GroupsAndRights
        {
            get { return _groupsAndRights; }
        }

        /// <summary>
        /// Writes the operable flags shown in the tree back into the group list.
        /// </summary>
        /// <returns>false if at least one group is not operable</returns>
        public bool SetNodeToDefault() 
        {
            // Stays true only if every row is checked. Callers use it to tell whether any group
            // lost the right.
            bool bReturn = true;
            IVisuAccessRightHotkeyInfo entry = null;
            bool bOperation;

            // Every group is a root node with no children, so the row count equals the list's
            // count.
            int amount = _ttvElementRights.GetNodeCount(false);

            for (int i = 0; i < amount; i++)
            {
                // Row i maps to _groupsAndRights[i] because Initialize added the root nodes in
                // list order.
                TreeTableViewNode currentNode = _ttvElementRights.GetNodeAtRow(i);

                ITreeTableNode node = _ttvElementRights.GetModelNode(currentNode);

                entry = _groupsAndRights[i];
                // Reads the value through the model node rather than the list, because edits are
                // only stored in the nodes.
                bOperation = (bool)node.GetValue(AccessRightsNode.COLIDX_OPERABLE);
                //access rights changed
                if(bOperation)
                    entry.IsOperable = true;
                else
                {
                    entry.IsOperable = false;
                    //only for evaluation if "OK" or "Cancel"
                    bReturn = false;
                }
                _groupsAndRights[i] = entry;
            }
            return bReturn;
        }

        /// <summary>
        /// Remembers the index of the edited node in the model
        /// </summary>
        public void _ttvElementRights_AfterEdit(object sender, EventArgs e)
        {
            // Assumes the event arguments are TreeTableViewEditEventArgs; any other type would
            // make ea null.
            TreeTableViewEditEventArgs ea = e as TreeTableViewEditEventArgs;
            int index = ea.Node.Index;
            AccessRightsModel accModel = (AccessRightsModel)_ttvElementRights.Model;
            // SetValue reads this index through GetChangedNodeIndex to know which row was edited,
            // and compares it with other rows.
            accModel.SetChangedNodeIndex(index);
        }

        /// <summary>
        /// Check if there are groups with higher level that aren't checked
        /// </summary>
        /// <returns>true if correct, false if not</returns>
        private bool RightsInHierarchy()
        {
            //anzahl größer als 1? sonst egal
            if (_groupsAndRights.Count > 1)
            {
                int count = _groupsAndRights.Count;
                IVisuAccessRightHotkeyInfo groupBefore = null;
                IVisuAccessRightHotkeyInfo group = null;
                bool bReturn = true;

                // Checks each adjacent pair. The list passes only if the checked groups form one
                // unbroken run from the top. For example, [true, true, false] passes, while [true,
                // false, true] fails at i = 2.
                for (int i = 1; i < count; i++)
                {
                    group = _groupsAndRights[i];
                    groupBefore = _groupsAndRights[i - 1];
                    //access rights changed
                    if (groupBefore.IsOperable != group.IsOperable)
                    {
                        //doesn't work (false before, true right now)
                        if (groupBefore.IsOperable == false && group.IsOperable == true)
                        {
                            bReturn = false;
                            break;
                        }
                    }
                }
                return bReturn;
            }
            else
                return true;
        }
    }

    /// <summary>
    /// Model
    /// </summary>
    public class AccessRightsModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Equals AccessRightsNode.COLIDX_OPERABLE and the position of the second column added in
        /// the constructor.
        /// </summary>
        public const int COLIDX_OPERABLE = 1;
        private bool _bUseLayerModel;
        /// <summary>
        /// Stays -1 until the dialog reports the first edit through SetChangedNodeIndex.
        /// </summary>
        private int _iIndex = -1;

        /// <summary>
        /// Parallel to the root nodes. nodes[i] is root i, and SetValue walks neighbours by this
        /// index.
        /// </summary>
        private AccessRightsNode[] nodes;

        public AccessRightsModel()
        {
            AddColumn(HotkeysStrings.UserGroup, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, IconTextBoxTreeTableViewEditor.TextBox, false);
            // The group column is never editable in practice, because AccessRightsNode.IsEditable
            // rejects column 0.
            AddColumn(HotkeysStrings.Operable, HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
        }

        /// <summary>
        /// Initialize model
        /// </summary>
        public void Initialize(List<IVisuAccessRightHotkeyInfo> groupsAndRights, bool bLayerModel)
        {
            _bUseLayerModel = bLayerModel;
            // The array is sized to the list and filled in the same order as AddRootNode, which
            // keeps array index and row index equal.
            nodes = new AccessRightsNode[groupsAndRights.Count];
            int counter = 0;

            foreach (IVisuAccessRightHotkeyInfo entry in groupsAndRights)
            {
                AccessRightsNode node = new AccessRightsNode(entry, this);
                AddRootNode(node);
                nodes[counter] = node;
                counter++;
            }
        }

        /// <summary>
        /// Update model
        /// </summary>
        public void UpdateNode(AccessRightsNode node)
        {
            // Notifies the view about this node only, using its index under the root sentinel.
            RaiseChanged(new TreeTableModelEventArgs(this.Sentinel, Sentinel.GetIndex(node), node));
        }

        public bool UseLayerModel()
        {
            return _bUseLayerModel;
        }

        public AccessRightsNode[] GetAllNodes()
        {
            // Returns the model's own array, not a copy. Nodes use it to change their neighbours
            // directly.
            return nodes;
        }
        public void SetChangedNodeIndex(int index)
        {
            _iIndex = index;
        }
        public int GetChangedNodeIndex()
        {
            return _iIndex;
        }
    }

    /// <summary>
    /// Node
    /// </summary>
    public class AccessRightsNode : ITreeTableNode
    {
        #region Fields
        public const int COLIDX_GROUP = 0;
        public const int COLIDX_OPERABLE = 1;
        /// <summary>
        /// Shared by all nodes and loaded once in the static constructor.
        /// </summary>
        private static readonly System.Drawing.Image IMAGE_GROUP;
        private AccessRightsModel _model;
        private string _groupname;
        private bool _bOperable;

        #endregion Fields
        public AccessRightsNode(IVisuAccessRightHotkeyInfo groupAndRight, AccessRightsModel model)
        {
            _groupname = groupAndRight.GroupName;
            // _bOperable defaults to false, so it is only set when the entry is operable. Later
            // changes are not written back to the entry here.
            if (groupAndRight.IsOperable)
                _bOperable = true;

            _model = model;
        }

        static AccessRightsNode()
        {
            System.Drawing.Icon tmp = SystemInstances.Engine.ResourceManager.GetIcon(typeof(AccessRightsNode), "PELTELOR.ElreVia.VisualEditor.Resources.UsersAndGroupsSmall.ico");
            // The icon is converted to a bitmap, because the group cell data takes an Image.
            IMAGE_GROUP = System.Drawing.Bitmap.FromHicon(tmp.Handle);
        }

        #region ITreeTableNode Members

        /// <summary>
        /// Column 0 returns the icon and the name for the label renderer, column 1 returns a bool
        /// for the check-box renderer, and any other column returns null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLIDX_GROUP:
                    return new IconLabelTreeTableViewCellData(IMAGE_GROUP, _groupname);
                case COLIDX_OPERABLE:
                    return _bOperable;
            }
            return (null);
        }

        /// <summary>
        /// Applies an edit to this node, then adjusts the other nodes. In layer mode, the checked
        /// groups are kept as one unbroken run from the top. Without layer mode, "None" is
        /// unchecked once any other group is unchecked.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            AccessRightsNode[] nodes = _model.GetAllNodes();
            //how many nodes there are
            int iNodeCount = nodes.Length;
            //which node has been changed
            int chNodeIndex = _model.GetChangedNodeIndex();
            bool bAllowed = true;
            int iNoneIndex = -1;

            //if the "None" group has been changed
            if (_groupname.Equals("None"))
            {
                bool newUAR = GetSetRight(nColumnIndex, value);
                iNoneIndex = chNodeIndex;
                //None is been allowed
                if (newUAR == true)
                {
                    bAllowed = false;
                    for (int i = 0; i < iNodeCount; i++)
                    {
                        if (i == chNodeIndex)
                            continue;
                        if (nodes[i].GetNodeAccessRight() == true)
                        {
                            bAllowed = true;
                            break;
                        }
                    }
                }
            }
            if (_model.UseLayerModel())
            {
                //Hierarchie
                if (bAllowed)
                {
                    // No per-node update here, because the whole view is refreshed through
                    // RaiseColumnsChanged after the neighbours are adjusted.
                    SetValueDependingOnLayerModel(nColumnIndex, value, false);
                    if (iNodeCount > 1)
                    {
                        // Editing the top row only pushes a false value downward. For example,
                        // unchecking row 0 of [T, T, T] gives [F, F, F], while checking it changes
                        // no other row.
                        if (chNodeIndex == 0)
                        {
                            for (int i = 1; i < iNodeCount; i++)
                            {
                                if (nodes[i]._groupname.Equals("None"))
                                    iNoneIndex = i;

                                bool current = nodes[i].GetNodeAccessRight();
                                bool before = nodes[i - 1].GetNodeAccessRight();
                                if (before != current)
                                {
                                    if (before == false && current == true)
                                        nodes[i].SetNodeAccessRight(before);
                                }
                            }
                        }
                        else if (chNodeIndex == iNodeCount - 1)
                        {
                            // Editing the bottom row only pushes a true value upward. For example,
                            // checking row 2 of [F, F, F] gives [T, T, T].
                            for (int i = iNodeCount - 2; i > -1; i--)
                            {
                                if (nodes[i]._groupname.Equals("None"))
                                    iNoneIndex = i;

                                bool current = nodes[i + 1].GetNodeAccessRight();
                                bool before = nodes[i].GetNodeAccessRight();
                                if (before != current)
                                {
                                    if (before == false && current == true)
                                        nodes[i].SetNodeAccessRight(current);
                                }
                            }
                        }
                        else
                        {
                            // For a middle row, the upward pass first checks every row above a
                            // checked row.
                            for (int i = chNodeIndex - 1; i > -1; i--)
                            {
                                if (nodes[i]._groupname.Equals("None"))
                                    iNoneIndex = i;

                                bool current = nodes[i + 1].GetNodeAccessRight();
                                bool before = nodes[i].GetNodeAccessRight();
                                if (before != current)
                                {
                                    if (before == false && current == true)
                                        nodes[i].SetNodeAccessRight(current);
                                }
                            }
                            // Then the downward pass unchecks every row below an unchecked row.
                            // For example, checking row 1 of [F, F, F] gives [T, T, F].
                            for (int i = chNodeIndex + 1; i < iNodeCount; i++)
                            {
                                if (nodes[i]._groupname.Equals("None"))
                                    iNoneIndex = i;

                                bool current = nodes[i].GetNodeAccessRight();
                                bool before = nodes[i - 1].GetNodeAccessRight();
                                if (before != current)
                                {
                                    if (before == false && current == true)
                                        nodes[i].SetNodeAccessRight(before);
                                }
                            }
                        }
                        // When a "None" row that is not last is checked but the last row is not,
                        // "None" is unchecked.
                        if (iNoneIndex != -1 && iNoneIndex != iNodeCount - 1)
                            if (nodes[iNoneIndex].GetNodeAccessRight() != nodes[iNodeCount - 1].GetNodeAccessRight())
                                if (nodes[iNoneIndex].GetNodeAccessRight() == true)
                                    nodes[iNoneIndex].SetNodeAccessRight(false);
                    }
                    // Refreshes all rows, because neighbour values were changed without per-node
                    // notifications.
                    _model.RaiseColumnsChanged();
                }
            }
            //no "hierarchy"
            else
            {
                if (bAllowed)
                {
                    // Without layer mode, only this node is updated in the view right away.
                    SetValueDependingOnLayerModel(nColumnIndex, value, true);
                    if (iNodeCount > 1)
                    {
                        // Becomes false as soon as any group other than "None" is unchecked.
                        bool bChangedValue = true;
                        for (int i = 0; i < iNodeCount; i++)
                        {
                            //searching for "None"
                            if (nodes[i]._groupname.Equals("None"))
                            {
                                iNoneIndex = i;
                                nodes[i].GetNodeAccessRight();

                            }
                            else
                                if (bChangedValue == true && bChangedValue != nodes[i].GetNodeAccessRight())
                                    bChangedValue = false;

                        }
                        // For example, with [A = T, None = T, B = F], "None" is unchecked and all
                        // columns are refreshed. Without a "None" group, nothing else changes.
                        if (bChangedValue == false && iNoneIndex != -1)
                        {
                            nodes[iNoneIndex].SetNodeAccessRight(bChangedValue);
                            _model.RaiseColumnsChanged();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the access right that is about to be set.
        /// </summary>
        /// <param name="nColumnIndex">The column index of the changed field.</param>
        /// <param name="value">The new value.</param>
        /// <returns>True if the operable column is set to true; otherwise, false.</returns>
        private bool GetSetRight(int nColumnIndex, object value)
        {
            bool bRight = false;
            // Any column other than the operable column yields false, so editing the group name of
            // "None" is not treated as checking it.
            switch (nColumnIndex)
            {
                case COLIDX_OPERABLE:
                    if ((bool)value)
                        bRight = true;
                    else
                        bRight = false;
                    break;
            }
            return bRight;
        }

        /// <summary>
        /// Gets whether this node has children.
        /// </summary>
        /// <value>True if the node has children; otherwise, false.</value>
        public bool HasChildren
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets the number of child nodes.
        /// </summary>
        /// <value>The child count.</value>
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }
        /// <summary>
        /// Retrieves the index of the specified node within the model.
        /// </summary>
        /// <param name="node">The specified node.</param>
        /// <returns>The index of the node, or -1 if the node is not part of the model.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Asks the root sentinel, because every node of this model is a root.
            return _model.Sentinel.GetIndex(node);
        }

        /// <summary>
        /// Swaps the positions of two child nodes.
        /// </summary>
        /// <param name="nIndex1">The index of the first node.</param>
        /// <param name="nIndex2">The index of the second node.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
           //nothing!
        }

        /// <summary>
        /// Gets the child node at the specified index.
        /// </summary>
        /// <param name="nIndex">The child index.</param>
        /// <returns>The child node.</returns>
        /// <exception cref="ArgumentNullException">Always, as this node has no children.</exception>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new System.ArgumentNullException("NoChild");
        }

        /// <summary>
        /// Tests whether the node is editable.
        /// </summary>
        /// <param name="nColumnIndex">The column index of the editable field within this node.</param>
        /// <returns>True if the node is editable; otherwise, false.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Only the group-name column is read-only; the operable column is editable.
            if (nColumnIndex == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Retrieves the parent of this node.
        /// </summary>
        /// <value>The parent node.</value>
        public ITreeTableNode Parent
        {
            // No parent, because all nodes are added as roots.
            get { return null; }
        }
        #endregion ITreeTableNode

        #region Other Methods

        public bool GetNodeAccessRight()
        {
            if (_bOperable == true)
                return true;
            return false;
        }

        /// <summary>
        /// Sets the accessRight
        /// </summary>
        /// <param name="right"></param>
        private void SetNodeAccessRight(bool right)
        {
            // Does not notify the view. Callers in SetValue refresh it afterwards through
            // RaiseColumnsChanged.
            _bOperable = right;
        }

        /// <summary>
        /// Sets the node values depending on the chosen layer model.
        /// </summary>
        public void SetValueDependingOnLayerModel(int nColumnIndex, object value, bool bImmediateUpdate)
        {
            switch (nColumnIndex)
            {
                case COLIDX_GROUP:
                    // Sets the name from value.ToString(), so a null value would throw here.
                    _groupname = value.ToString();
                    break;
                case COLIDX_OPERABLE:
                    if ((bool)value == false)
                        _bOperable = false;
                    else
                        _bOperable = true;
                    // Only the non-layer path asks for an immediate update. The layer path
                    // refreshes everything after adjusting the neighbours.
                    if (bImmediateUpdate)
                        _model.UpdateNode(this);
                    break;
            }
        }

        public string GetNodeGroupname()
        {
            return _groupname;
        }
        #endregion Other Methods
    }
}
