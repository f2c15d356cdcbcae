/*
 * A read-only, single-column tree row that shows an error icon beside fixed text. It has no parent
 * or children, and every call that would change it throws. TargetProfileListModel adds these rows
 * in place of profiles when none are available.
 */
using System;             
using System.Drawing;              

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagementUI.Properties;

namespace PELTELOR.ElreVia.PackageManagementUI
{
	internal class ErrorNode : ITreeTableNode
	{
		internal ErrorNode(string stText)
		{
			_stText = stText;
		}
		
		public int ChildCount 
		{ 
			get { return 0; }
		}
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
			    return new IconLabelTreeTableViewCellData(IMAGE_ERROR, _stText);
			}
			else
			    throw new ArgumentOutOfRangeException("nColumnIndex");
		}
		public bool HasChildren {get {return false;}}
		public bool IsEditable(int nColumnIndex) {return false;}
		public ITreeTableNode Parent {get {return null;}}
		public void SetValue(int nColumnIndex, object value) 
        {
			throw new InvalidOperationException("This node is read-only.");
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
			throw new ArgumentOutOfRangeException("nIndex1");
		}
    
        /// <summary>
        /// Converted once from the resource icon and shared by all error rows.
        /// </summary>
        private static Image IMAGE_ERROR = Bitmap.FromHicon(Resources.Ico_Error.Handle);
        
        private string _stText;
	}
}
