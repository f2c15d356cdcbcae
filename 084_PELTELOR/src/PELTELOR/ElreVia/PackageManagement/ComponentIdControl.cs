using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Multi-select list of integer IDs. Items are stored as their decimal strings, and are matched
	/// and parsed back by that text.
	/// </summary>
	public class ComponentIdControl : UserControl
	{
		private IContainer components;
		private ListBox _lbIds;
		
		public ComponentIdControl(List<int> availableIds, object selectedIds)
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
	        	
			int[] selectedIdArray = null;
						
			foreach (int item in availableIds) {
				_lbIds.Items.Add(item.ToString());
			}
			
			try {
				// Only an IEnumerable<int> preselects anything; other values, and IDs not among
				// availableIds, are ignored. An exception stops preselection but leaves the
				// control usable.
				if (selectedIds != null && selectedIds is System.Collections.Generic.IEnumerable<int>) {
					selectedIdArray = ((System.Collections.Generic.IEnumerable<int>)selectedIds).Cast<int>().ToArray<int>();
					if (selectedIdArray != null  && selectedIdArray.Length>0) {
						foreach (int id in selectedIdArray) {
							// IndexOf finds only the first match, so a duplicated available ID
							// gets just one selected row.
							int indexOf = _lbIds.Items.IndexOf(id.ToString());
							if (indexOf > -1) {
								_lbIds.SetSelected(indexOf, true);
							}
						} 
					}
				}
			} catch (Exception) {
				
			}
		}
		
		/// <summary>
		/// Returns an empty array when nothing is selected.
		/// </summary>
		public int[] GetSelectedIds()
		{
			int[] ids = new int [ _lbIds.SelectedItems.Count ];
			
			for (int i = 0; i < _lbIds.SelectedItems.Count; i++) {
				ids[i] = int.Parse(_lbIds.SelectedItems[i].ToString());
			}
			
			return ids;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComponentIdControl));
			this._lbIds = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			// 
			// _lbIds
			// 
			resources.ApplyResources(this._lbIds, "_lbIds");
			this._lbIds.FormattingEnabled = true;
			this._lbIds.Name = "_lbIds";
			this._lbIds.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			// 
			// ComponentIdControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._lbIds);
			this.Name = "ComponentIdControl";
			this.ResumeLayout(false);
		}
	}
}
