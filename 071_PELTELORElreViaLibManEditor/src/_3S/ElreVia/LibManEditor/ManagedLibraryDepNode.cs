/*
 * Represents one dependency by name in the dependency tree. The constructor resolves the name
 * through the managed library manager unless it starts with '#', then builds child nodes from that
 * library's own dependencies at once. The whole subtree therefore exists when the root's
 * constructor returns. A check along the parent chain stops this recursion on cycles. The cells
 * show the title with an icon, the version and the company, and every cell is read-only.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// 
	/// </summary>
	/// 
	internal class ManagedLibraryDepNode: ITreeTableNode
	{
		/// <summary>
		/// This is the name after TrimResolverGuid, and it is what the comparer and the cycle check
		/// compare.
		/// </summary>
		private string _stDisplayName;
		/// <summary>
		/// Null for '#' names and for names the manager cannot find; GetValue then falls back to
		/// the display name and shows empty version and company cells.
		/// </summary>
		private IManagedLibrary _managedLibrary;
		private ManagedLibraryDepNode _parent;
		/// <summary>
		/// Never null after construction; a leaf, an unresolved name or a repeated ancestor gets an
		/// empty array.
		/// </summary>
		private ManagedLibraryDepNode[] _children;

		private const int COLUMN_TITLE = 0;
		private const int COLUMN_VERSION = 1;
		private const int COLUMN_COMPANY = 2;

		private static Image s_imageUnavailableLibrary;
		private static Image s_imageDependentLibrary;

		/// <summary>
		/// Loads both icons once for all nodes and converts them to bitmaps for the title cells.
		/// </summary>
		static ManagedLibraryDepNode()
		{
			Icon icon, iconManaged;
			icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode),
				"_3S.ElreVia.LibManEditor.Resources.UnavailableLibrary.ico");
			iconManaged = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryTreeNode),
				"_3S.ElreVia.LibManEditor.Resources.DependentLibrary.ico");

			s_imageUnavailableLibrary = Bitmap.FromHicon(icon.Handle);
			s_imageDependentLibrary = Bitmap.FromHicon(iconManaged.Handle);
		}

		public ManagedLibraryDepNode(ManagedLibraryDepNode parent, string stDisplayName)
		{
			if(stDisplayName == null) throw new ArgumentNullException("stDisplayName");
			
			_stDisplayName = TrimResolverGuid(stDisplayName);
			_parent = parent;
			// Names starting with '#' are placeholders and are never looked up, so they always end
			// up with no children.
			if(!_stDisplayName.StartsWith("#"))
			{
				IManagedLibraryRepository repos;
				_managedLibrary = APEnvironment.ManagedLibraryMgr.FindLibrary(_stDisplayName,
					out repos);
			}
			
			if(_managedLibrary != null)
			{
				// Walks up through the ancestors. If one has the same display name, this node gets
				// no children, which ends the recursion on circular dependencies. For A -> B -> A,
				// the second A gets an empty child list. Only ancestors are checked, so one
				// library in separate branches is expanded in each branch.
				for(ManagedLibraryDepNode node = parent; node != null;
					node = node.Parent as ManagedLibraryDepNode)
				{
					if(node.DisplayName == _stDisplayName)
					{
						// loop?
						_children = new ManagedLibraryDepNode[0];
						return;
					}
				}
				
				// Unlike the model's constructor, this code has no null check; a null Dependencies
				// throws here.
				string[] stDependencies = _managedLibrary.Dependencies;
				_children = new ManagedLibraryDepNode[stDependencies.Length];
				for(int i = 0; i < stDependencies.Length; i++)
				{
					_children[i] = new ManagedLibraryDepNode(this, stDependencies[i]);
				}
			}
			else
				_children = new ManagedLibraryDepNode[0];
		}
		
		/// <summary>
		/// For names starting with '#', drops everything from the last '#' onward, unless that '#'
		/// is the leading one. For example, "#Lib#suffix" becomes "#Lib", and "#Lib" is returned
		/// unchanged because LastIndexOf gives 0.
		/// </summary>
		private static string TrimResolverGuid(string stDisplayName)
		{
			if(stDisplayName.StartsWith("#"))
			{
				int index = stDisplayName.LastIndexOf('#');
				if(index > 0)	//--> resolverGuid="{D1E5E917-A169-4769-9443-92AB854BE380}"
					return stDisplayName.Substring(0, index);
			}
			return stDisplayName;
		}
		
		public string DisplayName
		{
			get
			{
				return _stDisplayName;
			}
		}
		
		public bool HasChildren
		{
			get
			{
				return _children.Length > 0;
			}
		}

        public int ChildCount
        {
            get
            {
                return _children.Length;
            }
        }

		/// <summary>
		/// 
		///		<para>Implements the <see cref="M:ITreeTableModel.GetValue(System.Int32)"/> method.</para>
		/// </summary>
		/// 
		public object GetValue(int nColumnIndex)
		{
			// The column index must be 0, 1 or 2; any other value throws.
			switch(nColumnIndex)
			{
				case COLUMN_TITLE:
					if(_managedLibrary != null)
					{
                    // Managed libraries have a name and a title.
                    // So it makes (more) sense to display the title here.
                    // This may also be more consistent  with the library
                    // manager and with how the library is represented
                    // in the dependent node itself.
                        return new IconLabelTreeTableViewCellData(
                            s_imageDependentLibrary, _managedLibrary.Title);
                	}
                else if(_stDisplayName != null && _stDisplayName.StartsWith("#"))
                {
                    // Placeholder names get the dependent-library icon even though no library was
                    // resolved.
                    return new IconLabelTreeTableViewCellData(
                        s_imageDependentLibrary, _stDisplayName);
                }
                else
                {
                    // Names the manager could not find are shown with the unavailable icon.
                    return new IconLabelTreeTableViewCellData(
                    	s_imageUnavailableLibrary, _stDisplayName);
                }
				case COLUMN_VERSION:
					// An unresolved node shows an empty version instead of a placeholder value.
					if(_managedLibrary == null)
						return string.Empty;
					else
						return _managedLibrary.Version.ToString();
				case COLUMN_COMPANY:
					if(_managedLibrary == null || _managedLibrary.Company == null)
						return string.Empty;
					else
						return _managedLibrary.Company;
				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}
		
		/// <summary>
		/// 
		///		<para>Implements the <see cref="M:ITreeTableModel.SetValue(System.Int32,System.Object)"/> method.</para>
		/// </summary>
		/// 
		public void SetValue(int nColumnIndex, object value)
		{
					throw new InvalidOperationException("This node is read-only.");
		}
		
		/// <summary>
		/// 
		///		<para>Implements the <see cref="M:ITreeTableNode.GetIndex(ITreeTableNode)"/> method.</para>
		/// </summary>
		/// 
		public int GetIndex(ITreeTableNode node)
		{
			// Returns -1 when the node is not a direct child.
			return Array.IndexOf(_children, node);
		}
		
		/// <summary>
		/// 
		///		<para>Implements the <see cref="M:ITreeTableNode.SwapChildren(System.Int32,System.Int32)"/> method.</para>
		/// </summary>
		/// 
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			// Swaps in place without bounds checks; an index out of range throws
			// IndexOutOfRangeException.
			ManagedLibraryDepNode temp = _children[nIndex1];
			_children[nIndex1] = _children[nIndex2];
			_children[nIndex2] = temp;
		}
		
		/// <summary>
		/// 
		///		<para>Implements the <see cref="M:ITreeTableNode.GetChild(System.Int32)"/> method.</para>
		/// </summary>
		/// 
		public ITreeTableNode GetChild(int nIndex)
		{
			return _children[nIndex];
		}
		
		/// <summary>
		/// 
		///		<para>Implements the <see cref="M:ITreeTableNode.IsEditable(System.Int32)"/> method.</para>
		/// </summary>
		/// 
		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}
		
		/// <summary>
		/// 
		///		<para>Implements the <see cref="P:ITreeTableNode.Parent"/> property.</para>
		/// </summary>
		/// 
		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}
	}
}
