/*
 * Lists the target directories that the installation context says must be configured, one flat row
 * per directory id. The first column shows the directory's name and the second shows its assigned
 * path, which can be edited. An edit goes from DirectoryNode.SetValue to
 * DirectoryListModel.SetTargetDirectory, which checks the path, stores it in the context,
 * refreshes the row and fires DirectoryChanged. Nodes keep only the id and look up both the name
 * and the path in the context each time they are asked for a value.
 */
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class DirectoryListModel : AbstractTreeTableModel
	{
		private IPackageInstallationContext _context;
		
		internal DirectoryListModel(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			
			UnderlyingModel.AddColumn(string.Empty, 
				                          System.Windows.Forms.HorizontalAlignment.Left, 
				                          LabelTreeTableViewRenderer.NormalString, 
				                          TextBoxTreeTableViewEditor.TextBox,
				                          false);
			// The assigned-path column uses a folder editor. DirectoryNode.IsEditable allows edits
			// only in this column, index 1.
			UnderlyingModel.AddColumn(string.Empty, 
				                          System.Windows.Forms.HorizontalAlignment.Left, 
				                          LabelTreeTableViewRenderer.NormalString, 
				                          new FolderTreeTableViewEditor(string.Empty, true),
				                          true);
			
			// A null or empty id array leaves the list with no rows.
			int[] aIds = _context.GetRequiredTargetDirectoryIdsToConfigure();
			if (aIds != null && aIds.Length > 0)
			{
				foreach (int nId in aIds)
				{
					UnderlyingModel.AddRootNode(new DirectoryNode(context, nId, this));
				}
			}
		}
		
		internal void SetTargetDirectory(DirectoryNode node, string stValue)
		{
			if (node == null)
				throw new ArgumentNullException("node");
			// The path is checked before the context is touched, so an invalid path throws
			// FormatException and the stored directory stays as it was.
			if (!Common.CheckValidPathSpecification(stValue))
				throw new FormatException(PELTELOR.ElreVia.PackageManagementUI.Properties.Resources.AbsolutePathRequired);
				
			_context.SetTargetDirectory(node.TargetDirectoryId, stValue);
			// A null parent marks a root row, and its index is its position among the sentinel's
			// children.
			RaiseChanged(new TreeTableModelEventArgs(null, 
				                                         Sentinel.GetIndex(node),
				                                         node));
						                                         
			if (DirectoryChanged != null)
    			DirectoryChanged(this, EventArgs.Empty);
		}
		
		internal event EventHandler DirectoryChanged;
	}
	
	internal class DirectoryNode : ITreeTableNode
	{
		internal DirectoryNode(IPackageInstallationContext context, int nTargetDirectoryId, DirectoryListModel model)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			if (model == null)
				throw new ArgumentNullException("model");
			
			_context = context;
			_nTargetDirectoryId = nTargetDirectoryId;
			_model = model;
		}
		
		internal int TargetDirectoryId { get { return _nTargetDirectoryId; } }
		
		public int ChildCount { get { return 0; } }
		public ITreeTableNode GetChild(int nIndex) 
		{ 
			throw new ArgumentOutOfRangeException("nIndex");
		}
		public int GetIndex(ITreeTableNode node) 
		{ 
			return -1;
		}
		
		public object GetValue(int nColumnIndex) 
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_TARGETDIRECTORYNAME:
        			// Looked up on each call. The assert checks, in debug builds only, that the
        			// package defines this id.
        			ITargetDirectoryDefinition targetDirectoryDefinition = _context.Package.FindTargetDirectoryDefinition(_nTargetDirectoryId);
					System.Diagnostics.Debug.Assert(targetDirectoryDefinition != null);            	
            		return targetDirectoryDefinition.Name.LocalizedString;

				case COLUMNINDEX_ASSIGNEDDIRECTORY:
            		string stDir = _context.GetTargetDirectory(_nTargetDirectoryId);
					// An unassigned directory shows as an empty cell rather than null.
					if (stDir == null)
						stDir = string.Empty;
            		return stDir;
            	
            	default:
            		throw new ArgumentOutOfRangeException("nColumnIndex");            		
			}
		}
		public bool HasChildren { get { return false; } }
		public bool IsEditable(int nColumnIndex) 
		{
            if (nColumnIndex == COLUMNINDEX_ASSIGNEDDIRECTORY) 
            	return true;
			return false;
		}
		public ITreeTableNode Parent 
		{ 
			get { return null; } 
		}
		public void SetValue(int nColumnIndex, object value) 
        {
			// The cast throws InvalidCastException for a value that is not a string. A null value
			// passes the cast and goes on to the path check.
			if (nColumnIndex == COLUMNINDEX_ASSIGNEDDIRECTORY) 
				_model.SetTargetDirectory(this, (string) value);
			else 
				throw new InvalidOperationException("This cell is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
		
		private IPackageInstallationContext _context;
		private int _nTargetDirectoryId;
		private DirectoryListModel _model;
		/// <summary>
		/// Column indices in the order the model adds its two columns.
		/// </summary>
		private const int COLUMNINDEX_TARGETDIRECTORYNAME = 0;
		private const int COLUMNINDEX_ASSIGNEDDIRECTORY = 1;
	}
}
