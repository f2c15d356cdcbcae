/*
 * Tree row that groups child rows under a label. It shows the label in the parameter column and an
 * empty string in the others.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
    class UsrPrmGroupNode : ITreeTableNode
    {
        /// <summary>
        /// Counts AddChild calls; ChildCount and HasChildren read it instead of the list.
        /// </summary>
        protected int _childCount;
        protected List<ITreeTableNode> _children = new List<ITreeTableNode>();
        private String _value = String.Empty;

        public UsrPrmGroupNode(String name)
        {
            _value = name;
        }
        public void AddChild(ITreeTableNode node)
        {
            _children.Add(node);
            ++_childCount;
        }
        #region ITreeTableNode Member

        public int ChildCount
        {
            get
            {
                return _childCount;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            // An index outside 0..ChildCount-1 throws from the list indexer.
            return _children[nIndex];
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            // Returns -1 for any node, including its own children.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_PARAMETER)
                return _value;
            return String.Empty;
        }

        public bool HasChildren
        {
            get
            {
                return _childCount > 0;
            }
        }

        /// <summary>
        /// Never editable, and SetValue and SwapChildren do nothing, so the row cannot be changed
        /// through the table.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get
            {
                // Reports no parent even when added under a root, so index lookups in the model
                // fall back to the root sentinel.
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {

        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }
        #endregion
    }
}
