/*
 * Lets the user pick a file item id. The constructor fills the list box with the ids as strings
 * and preselects selectedId by matching its string form. GetSelectedId parses the selection back
 * to an int, or returns null when nothing is selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagement
{
	public partial class OpenProjectFileItemIdControl : UserControl
	{
		#region Constructors
		public OpenProjectFileItemIdControl(List<int> availableIds, object selectedId)
		{
			InitializeComponent();

			foreach(int stId in availableIds)
			{
				_lbIds.Items.Add(stId.ToString());
			}

			try
			{
				if(selectedId != null)
				{
					int iPos = _lbIds.Items.IndexOf(selectedId.ToString());
					if(iPos > -1)
					{
						_lbIds.SetSelected(iPos, true);
					}
				}
			}
			catch(Exception)
			{
			}
		}
		#endregion

		#region Methods
		public int? GetSelectedId()
		{
			return _lbIds.SelectedItem == null ? null : (int?)int.Parse(_lbIds.SelectedItem.ToString());
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
