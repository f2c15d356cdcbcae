/*
 * Read-only leaf row in a tree table of library profile entries, shown under a compiler-version
 * node. Column 0 shows the placeholder name through a localized format string and column 1 shows
 * its resolution. The row never has children, so the child accessors return empty results or
 * throw, and editing is refused. The parent and entry are fixed at construction, and the entry is
 * exposed to callers that need the profile data.
 */
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    class PlaceholderLeafNode : IProfileEntryNode
    {
        CompilerVersionRootNode m_parent;
        ILibraryProfileEntry m_entry;
        internal PlaceholderLeafNode(CompilerVersionRootNode parent, ILibraryProfileEntry entry)
        {
            m_parent = parent;
            m_entry = entry;
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            // Any index is out of range because the row has no children.
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            // -1 means "not a child of this node", which holds for any argument.
            return -1;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return string.Format(Strings.PlaceholderColon, m_entry.PlaceholderName);
                case 1:
                    return m_entry.Resolution;
                default:
                    // Only two columns exist; any other index throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get { return m_parent; }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // Swapping throws for the same reason: there are no children to swap.
            throw new ArgumentOutOfRangeException("nIndex1");
        }


        public ILibraryProfileEntry Entry
        {
            get { return m_entry; }
        }
    }
}
