/*
 * Lists the target profiles that the installation context works out as possible, one flat row each
 * with a checked or unchecked icon and the profile name. Each row reads its state from the context
 * whenever it is asked for its value. SelectTargetProfile is the write path: it passes the choice
 * to the context, refreshes every row and fires SelectionChanged. When no profile is available,
 * three ErrorNode rows with explanatory resource texts take the place of the list.
 */
using System;
using System.Drawing;             

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class TargetProfileListModel : AbstractTreeTableModel
	{
		private IPackageInstallationContext _context;
		
		internal TargetProfileListModel(IPackageInstallationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			
			_context = context;
			
			UnderlyingModel.AddColumn(string.Empty, 
				                          System.Windows.Forms.HorizontalAlignment.Left, 
				                          IconLabelTreeTableViewRenderer.NormalString, 
				                          TextBoxTreeTableViewEditor.TextBox,
				                          false);
			string[] stTargetProfiles = _context.CalculatePossibleTargetProfiles();
			if ((stTargetProfiles != null) && (stTargetProfiles.Length > 0))
			{
				foreach (string profile in stTargetProfiles)
				{
					UnderlyingModel.AddRootNode( new TargetProfileNode(profile, this));
				}
			}
			else
			{
				// On a null or empty result, the three messages appear as separate read-only rows
				// in this order.
				UnderlyingModel.AddRootNode(new ErrorNode(Resources.NoTargetProfileAvailable1));
				UnderlyingModel.AddRootNode(new ErrorNode(Resources.NoTargetProfileAvailable2));
				UnderlyingModel.AddRootNode(new ErrorNode(Resources.NoTargetProfileAvailable3));
			}			
		}
		
		internal bool IsTargetProfileSelected(string stProfile)
		{
			return _context.IsTargetProfileSelected(stProfile);
		}		
		
		internal void SelectTargetProfile(string stProfile, bool bSelect)
		{
			// Context failures are shown to the user and not thrown. The refresh and the event
			// below still run.
			try 
			{
				_context.SelectTargetProfile(stProfile, bSelect);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(ex.Message, "PackageManagerUIGeneralErrorSelectingTargetProfile");
			}
			
			// All rows are refreshed because check marks are read from the context, not kept in
			// the nodes.
			UpdateAllNodes(UnderlyingModel.Sentinel);
			
			if (SelectionChanged != null)
    			SelectionChanged(this, EventArgs.Empty);
		}
		
		internal event EventHandler SelectionChanged;
		/// <summary>
		/// Works the same way as the component model's walk. Profile and error rows have no
		/// children, so this comes to one change event per root row.
		/// </summary>
		private void UpdateAllNodes(ITreeTableNode node)
		{
			int nCount = node.ChildCount;
			for (int nIndex = 0; nIndex < nCount; nIndex++)
			{
				RaiseChanged(new TreeTableModelEventArgs(node, nIndex, node.GetChild(nIndex)));
				UpdateAllNodes(node.GetChild(nIndex));
			}
		}
	}
	
	internal class TargetProfileNode : ITreeTableNode
	{
		internal TargetProfileNode(string stProfile, TargetProfileListModel model)
		{
			if (stProfile == null)
				throw new ArgumentNullException("stProfile");
			if (model == null)
				throw new ArgumentNullException("model");
			
			_stProfile = stProfile;
			_model = model; 
		}	
		
		internal string Profile { get { return _stProfile; } }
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
            if (nColumnIndex == 0) 
            {
            	Image imageToUse;
            	// Asked on every call, so the icon follows the context without the node storing
            	// any state.
            	if (_model.IsTargetProfileSelected(_stProfile))
				{
				    imageToUse = IMAGE_CHECKED;
				}
				else
				{
				    imageToUse = IMAGE_UNCHECKED;
				}
				return new IconLabelTreeTableViewCellData(imageToUse, _stProfile);
            }
            else
        	{
        		throw new ArgumentOutOfRangeException("nColumnIndex");            		
        	}
		}
		
		public bool HasChildren { get { return false; } }
		public bool IsEditable(int nColumnIndex) {return false;}
		public ITreeTableNode Parent { get { return null; } }
		public void SetValue(int nColumnIndex, object value) 
        {
			throw new InvalidOperationException("This node is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
    
        /// <summary>
        /// Converted once for this type from the resource icons and shared by all profile rows.
        /// </summary>
        private static Image IMAGE_CHECKED = Bitmap.FromHicon(Resources.Ico_Checked.Handle);
        private static Image IMAGE_UNCHECKED = Bitmap.FromHicon(Resources.Ico_Unchecked.Handle);

        private string _stProfile;
        private TargetProfileListModel _model;
	}
}
