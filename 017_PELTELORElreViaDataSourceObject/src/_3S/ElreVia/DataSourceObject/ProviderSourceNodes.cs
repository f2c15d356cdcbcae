using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DataSourceObject
{
    /// <summary>
    /// Represents a data source provider source
    /// </summary>
    class ProviderSourcesNode : ITreeTableNode
    {

        #region private members

        private IDataSourceProviderSourceNode _sourceNode;
        /// <summary>
        /// Starts as an empty array, so counts and lookups see zero children rather than null.
        /// </summary>
        private ProviderSourcesNode[] _children = new ProviderSourcesNode[0];
        private ProviderSourcesNode _parent;

        // columns ------------------------
        private const int COLUMN_NAME = 0;
        // end columns --------------------

        #endregion private members

        #region public methods

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="node">The IDataSourceProviderSourceNode wrapped by this node.</param>
        public ProviderSourcesNode(IDataSourceProviderSourceNode node)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            _sourceNode = node;

            FillChildren();
        }

        public IDataSourceProviderSourceNode ProviderNode => _sourceNode;

        /// <summary>
        /// Indicates whether this node is selectable.
        /// </summary>
        public bool Selectable => _sourceNode.Selectable;

        #endregion public methods

        #region ITreeTableNode Members

        /// <summary>
        /// Indicates whether this node has children.
        /// </summary>
        public bool HasChildren => _children.Length != 0;

        /// <summary>
        /// Gets the number of this node's children.
        /// </summary>
        public int ChildCount => _children.Length;

        /// <summary>
        /// Gets the value of a cell.
        /// </summary>
        /// <param name="nColumnIndex">The cell's column index.</param>
        /// <returns>The value of the cell.</returns>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_NAME:
                    try
                    {
                        // An exception from Icon or Name is shown as the cell text instead of
                        // propagating, so one failing source does not break the tree.
                        return new IconLabelTreeTableViewCellData(_sourceNode.Icon != null ? _sourceNode.Icon.ToBitmap() : null, _sourceNode.Name);
                    }
                    catch (Exception exc)
                    {
                        return new IconLabelTreeTableViewCellData(null, exc.Message);
                    }

                // Only column 0 exists; any other index throws.
                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        /// <summary>
        /// Sets the value of a cell.
        /// </summary>
        /// <param name="nColumnIndex">The cell's columns index.</param>
        /// <param name="value">The new value of the cell.</param>
        public void SetValue(int nColumnIndex, object value)
        {
            // The tree is read-only; every attempt to set a cell throws.
            throw new InvalidOperationException("Cannot modify the cells of this node.");
        }

        /// <summary>
        /// Returns a given child's index.
        /// </summary>
        /// <param name="node">The child to get the index of.</param>
        /// <returns>The zero-based index of the child or -1 if it isn't a child.</returns>
        public int GetIndex(ITreeTableNode node)
        {
            Debug.Assert(_children != null);
            // Array.IndexOf compares with Equals. ProviderSourcesNode does not override it, so
            // only the identical instance is found.
            if (node is ProviderSourcesNode)
            {
                return Array.IndexOf(_children, node);
            }
            else
                return -1;
        }

        /// <summary>
        /// Swaps two children.
        /// </summary>
        /// <param name="nIndex1">The first child.</param>
        /// <param name="nIndex2">The second child.</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            Debug.Assert(_children != null);
            // No bounds check; an index outside 0 to ChildCount-1 throws IndexOutOfRangeException.
            ProviderSourcesNode tmp = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = tmp;
        }

        /// <summary>
        /// Returns a given child.
        /// </summary>
        /// <param name="nIndex">The index of the child.</param>
        /// <returns>The node's child with the given zero-based index.</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            Debug.Assert(_children != null);
            return _children[nIndex];
        }

        /// <summary>
        /// Indicates whether the cell is editable.
        /// </summary>
        /// <param name="nColumnIndex">The cell's column index.</param>
        /// <returns>False.</returns>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Gets the node's parent.
        /// </summary>
        public ITreeTableNode Parent => _parent;

        #endregion //ITreeTableNode Members

        #region private methods

        private void FillChildren()
        {
            ArrayList children = new ArrayList();
            // Recursion depth equals the depth of the source tree. Each child gets this node as
            // parent, while root nodes keep a null parent.
            foreach (IDataSourceProviderSourceNode childSourceNode in _sourceNode.Children)
            {
                ProviderSourcesNode childNode = new ProviderSourcesNode(childSourceNode);
                childNode._parent = this;
                children.Add(childNode);
            }

            // Child order matches the order in which the source node enumerates its Children.
            _children = new ProviderSourcesNode[children.Count];
            children.CopyTo(_children);
        }
        #endregion //private functions
    }

    /// <summary>
    /// Represents the model of the tree table in the provider selection page.
    /// </summary>
    class ProviderSourcesModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Kept so that Refill can rebuild the same roots.
        /// </summary>
        private IDataSourceProviderSourceNode[] _rootNodes;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="rootNodes">The list of root nodes</param>
        public ProviderSourcesModel(IDataSourceProviderSourceNode[] rootNodes)
        {
            if (rootNodes == null)
                throw new ArgumentNullException("rootNodes");
            _rootNodes = rootNodes;

            // A single unnamed column; its index matches COLUMN_NAME in ProviderSourcesNode.
            base.UnderlyingModel.AddColumn("",
                    HorizontalAlignment.Left,
                IconLabelTreeTableViewRenderer.NormalString,
                    IconTextBoxTreeTableViewEditor.TextBox,
                    false
                );
            Refill();
        }

        public void Refill()
        {
            // Roots are cleared first, so repeated Refill calls do not duplicate them.
            base.UnderlyingModel.ClearRootNodes();
            foreach (IDataSourceProviderSourceNode node in _rootNodes)
            {
                base.UnderlyingModel.AddRootNode(new ProviderSourcesNode(node));
            }
        }

        public void Clear()
        {
            base.UnderlyingModel.ClearRootNodes();
        }

        internal ITreeTableNode GetNodeFromProvider(IDataSourceProvider provider)
        {
            if (provider == null) return null;

            // Depth-first search starting at the model's Sentinel; the first match wins.
            return FindNodeFromProviderRecursive(base.Sentinel, provider);
        }

        private ITreeTableNode FindNodeFromProviderRecursive(ITreeTableNode node, IDataSourceProvider provider)
        {
            var theStandardProvider = provider as StandardPLCDataSourceProviderBase;
            var applicationNode = (node as ProviderSourcesNode)?.ProviderNode as ApplicationProviderSourceNode;
            // A match requires the provider to be a StandardPLCDataSourceProviderBase and the node
            // a ProviderSourcesNode around an ApplicationProviderSourceNode with the same application
            // GUID. Other providers never match and yield null.
            if (theStandardProvider != null && applicationNode != null && theStandardProvider.ApplicationGuid == applicationNode.ApplicationGuid)
            {
                return node;
            }

            for (int i = 0; i < node.ChildCount; i++)
            {
                var result = FindNodeFromProviderRecursive(node.GetChild(i), provider);
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
