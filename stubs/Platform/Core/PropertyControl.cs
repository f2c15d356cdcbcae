// Stand-in for the platform's property control: a tree-table view that shows the provider's
// property model (name and value columns), selects nodes and hands edits back to the model.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.Core
{
    public class PropertyControl : UserControl
    {
        private readonly TreeTableView _view = new TreeTableView();
        private int[] _columnWidths = new int[] { 135, 135 };

        public PropertyControl()
        {
            _view.Dock = DockStyle.Fill;
            _view.ColumnWidthChanged += (sender, e) =>
            {
                if (ColumnWidthsChanged != null)
                    ColumnWidthsChanged(this, e);
            };
            Controls.Add(_view);
        }

        public string SortByCategory { get; set; }

        public bool ShowExpert { get; set; }

        public int[] ColumnWidths
        {
            get { return _columnWidths; }
            set { _columnWidths = value; }
        }

        public bool SortByType { get; set; }

        public bool SortAscending { get; set; }

        public IPropertyModelProvider PropertyModelProvider { get; set; }

        public event EventHandler ColumnWidthsChanged;

        /// <summary>Reads the provider's model and root nodes again and shows them.</summary>
        public void UpdateModel()
        {
            IPropertyModelProvider provider = PropertyModelProvider;
            PropertyModel model = provider != null ? provider.PropertyModel as PropertyModel : null;
            if (model == null)
            {
                _view.Model = null;
                return;
            }
            _view.Model = null; // the rows' model parents are the roots, not the model's sentinel: the view reads them anew
            model.SetRootNodes(provider.PropertyRootNodes ?? new IPropertyNode[0]);
            _view.Model = model;
            for (int i = 0; i < _view.Columns.Count && i < _columnWidths.Length; i++)
                _view.Columns[i].Width = _columnWidths[i];
            _view.FitToControl(false, false); // the value column takes the rest of the width
        }

        public IPropertyNode[] GetSelectedNodes()
        {
            List<IPropertyNode> nodes = new List<IPropertyNode>();
            foreach (TreeTableViewNode node in _view.SelectedNodes)
            {
                IPropertyNode propertyNode = _view.GetModelNode(node) as IPropertyNode;
                if (propertyNode != null)
                    nodes.Add(propertyNode);
            }
            return nodes.ToArray();
        }

        public void SelectAll()
        {
            foreach (TreeTableViewNode node in AllViewNodes(_view.Nodes))
                node.Selected = true;
        }

        public int GetNodeCount()
        {
            return _view.GetNodeCount(true);
        }

        public long GetEditPositionOffset(IPropertyViewNode node, int nIndex)
        {
            TreeTableViewNode viewNode = _view.GetViewNode(node as ITreeTableNode);
            return viewNode != null ? _view.GetEditPositionOffset(viewNode, nIndex) : 0;
        }

        public void SetEditPositionOffset(IPropertyViewNode node, int nIndex, long lPositionOffset, bool bCancelEdit)
        {
            TreeTableViewNode viewNode = _view.GetViewNode(node as ITreeTableNode);
            if (viewNode != null)
                _view.SetEditPositionOffset(viewNode, nIndex, lPositionOffset, bCancelEdit);
        }

        public void ChangeSelection(IPropertyNode[] inodes)
        {
            _view.DeselectAll();
            foreach (IPropertyNode node in inodes)
            {
                TreeTableViewNode viewNode = _view.GetViewNode(node as ITreeTableNode);
                if (viewNode != null)
                    viewNode.Selected = true;
            }
        }

        private static IEnumerable<TreeTableViewNode> AllViewNodes(TreeTableViewNodeCollection nodes)
        {
            foreach (TreeTableViewNode node in nodes)
            {
                yield return node;
                foreach (TreeTableViewNode child in AllViewNodes(node.Nodes))
                    yield return child;
            }
        }
    }
}
