/*
 * Leaf tree-table row for one library: column 0 is an editable selection flag and column 1 the
 * library's LibIdentification. Every edit raises a change event on the owning view's model so the
 * row is redrawn.
 */
using System;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Composer
{
    public class LibNode : ITreeTableNode2
    {
        private TreeTableView m_ttv;
        private LibIdentification m_libId;
        private bool m_bSelected;

        public LibNode(string company, string title, Version version, TreeTableView ttv)
        {
            m_libId = new LibIdentification(company, title, version);
            m_bSelected = false;
            m_ttv = ttv;
        }

        public string GetToolTipText(int nColumnIndex)
        {
            return string.Empty;
        }

        /// <summary>
        /// The node never has children, so the child members return fixed empty answers.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// ModuleLibSelector relies on these column types, casting column 0 to bool and column 1 to
        /// LibIdentification.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return m_bSelected;
                case 1:
                    return m_libId;
                default:
                    return string.Empty;
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Only the checkbox column can be edited; the name column is read-only.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return true;
                case 1:
                    return false;
                default:
                    return false;
            }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            switch(nColumnIndex)
            {
                case 0:
                    // The value must be a bool here and a LibIdentification in case 1, or the cast
                    // throws; the event carries a null parent and index -1, matching the null
                    // Parent of this node.
                    m_bSelected = (bool) value;
                    m_ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    break;
                case 1:
                    m_libId = (LibIdentification) value;
                    m_ttv.Model.RaiseChanged(new TreeTableModelEventArgs(null, -1, this));
                    break;
                default:
                    return;
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

    }
}
