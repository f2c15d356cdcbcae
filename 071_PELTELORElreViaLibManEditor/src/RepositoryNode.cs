using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// A node of the repository model that represents a repository.
    /// </summary>
    internal class RepositoryNode : ITreeTableNode
    {
        private IManagedLibraryRepository _repository;


        /// <summary>
        /// Creates a new repository node.
        /// </summary>
        public RepositoryNode(IManagedLibraryRepository repository)
        {
            // Every node must wrap a repository, because the dialogs read Repository without a
            // null check.
            if(repository == null)
            {
                throw new ArgumentNullException("repository");
            }
            _repository = repository;
        }


        /// <summary>
        /// The library repository represented by this node.
        /// </summary>
        public IManagedLibraryRepository Repository
        {
            get { return _repository; }
        }


        /// <summary>
        /// Indicates whether this node has child nodes.
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }


        /// <summary>
        /// The number of child nodes.
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }


        /// <summary>
        /// Returns the value of a column.
        /// </summary>
        /// <param name="nColumnIndex">
        /// The index of a column for which the value is to be returned. </param>
        /// <returns>
        /// A string which contains the value of the specified column.
        /// </returns>
        public object GetValue(int nColumnIndex)
        {
            switch(nColumnIndex)
            {
                case 0:
                    // A null root folder is shown as an empty cell instead of being passed to
                    // NormalizePath.
                    if(_repository.RootFolder == null)
                    {
                        return string.Empty;
                    }
                    return Common.NormalizePath(_repository.RootFolder);
                case 1:
                    return _repository.Name;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Unsupported due to read-only state of the node.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            // Rows are read-only; all edits go through the edit dialog so that names and folders
            // are validated.
            throw new InvalidOperationException("This node is read-only.");
        }


        /// <summary>
        /// Gets the index of a child node.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            // Nodes have no children, so no node is ever found among them.
            return -1;
        }


        /// <summary>
        /// Not implemented.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // no children
        }


        /// <summary>
        /// Returns a child node.
        /// </summary>
        /// <param name="nIndex">
        /// The index of the child node. </param>
        /// <returns>
        /// The child node. </returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            // No index is valid, because ChildCount is always zero.
            throw new ArgumentOutOfRangeException("nIndex");
        }


        /// <summary>
        /// Indicates whether a column of this node is editable.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }


        /// <summary>
        /// Returns the parent node.
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }
    }
}
