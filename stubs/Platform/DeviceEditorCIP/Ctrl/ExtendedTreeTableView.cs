// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCIP.Ctrl
{
    public class ExtendedTreeTableView : TreeTableView
    {
        public ExtendedTreeTableView()
        {
        }
        public event EventHandler SelectionChanged;

        public bool ToggleOnDblClk { get; set; }

        public bool ShowRootLines { get; set; }

        public bool ShowPlusMinus { get; set; }

        public bool ShowLines { get; set; }

        public bool Scrollable { get; set; }

        public bool ReadOnly { get; set; }

        public bool OpenEditOnDblClk { get; set; }

        public bool OnlyWhenFocused { get; set; }

        public bool NoSearchStrings { get; set; }

        public string Name { get; set; }

        public bool MultiSelect { get; set; }

        public AbstractTreeTableModel Model { get; set; }

        public bool KeepColumnWidthsAdjusted { get; set; }

        public int Indent { get; set; }

        public bool ImmediateEdit { get; set; }

        public bool HideSelection { get; set; }

        public ColumnHeaderStyle HeaderStyle { get; set; }

        public bool GridLines { get; set; }

        public bool ForceFocusOnClick { get; set; }

        public bool DoNotShrinkColumnsAutomatically { get; set; }

        public BorderStyle BorderStyle { get; set; }

        public Color BackColor { get; set; }

        public bool AutoRestoreSelection { get; set; }

        public bool AllowColumnReorder { get; set; }

        public bool Enabled { get; set; }

        public IList<TreeTableViewNode> Nodes { get; set; }

        public IList<object> SelectedNodes { get; set; }

        public int VisibleRowCount { get; set; }

        public IList<object> Columns { get; set; }

        public ITopNode TopNode { get; set; }

        public event EventHandler Leave;

        public event TreeTableViewEditEventHandler AfterEditAccepted;

        public event KeyEventHandler KeyUp;

        public event KeyPressEventHandler KeyPress;

        public event EventHandler DoubleClick;

        public TreeTableViewNode GetViewNode(ITreeTableNode node)
        {
            throw new NotImplementedException();
        }

        public ITreeTableNode GetModelNode(TreeTableViewNode viewNode)
        {
            throw new NotImplementedException();
        }

        public void EndUpdate()
        {
            throw new NotImplementedException();
        }

        public void BeginUpdate()
        {
            throw new NotImplementedException();
        }

        public void FitToControl(bool arg0, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void AdjustColumnWidth(int n, bool arg1)
        {
            throw new NotImplementedException();
        }

        public void ExpandAll()
        {
            throw new NotImplementedException();
        }
    }
}
