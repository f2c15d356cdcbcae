/*
 * Combo box editor for TreeTableView cells that lists the visual elements available for the node
 * being edited. The items are fetched from the provider again on every BeginEdit, and a value is
 * matched to an item by its IEC type name.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common {
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	
	using PELTELOR.ElreVia.Controls.Controls;

	/// <summary>
	/// An editor to enlist possible visual elements for creation.
	/// </summary>
	internal sealed class VisualElementDescriptionComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor {
		private IVisualElementDescriptionProvider _visualElementDescriptionProvider;
		private List<IconComboBoxItem> _lstToUse;
		
		internal VisualElementDescriptionComboBoxTreeTableViewEditor(
			IVisualElementDescriptionProvider visualElementDescriptionProvider
		) : base(new List<IconComboBoxItem>()) {
			this._visualElementDescriptionProvider = visualElementDescriptionProvider;
		}
		
		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) {
			// GetIndexToSelect reads this list, so it relies on BeginEdit having run first.
			this._lstToUse = this._visualElementDescriptionProvider.GetPossibleVisualElements(node);
			base.Items = this._lstToUse.ToArray();
			return base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		public override int GetIndexToSelect(object value) {
			if(value is VisualElementDescription) {
				VisualElementDescription desc = (VisualElementDescription)value;
				bool bFound = false;
				int i = 0;
				while(!bFound && i < this._lstToUse.Count) {
					IconComboBoxItem item = this._lstToUse[i];
					VisualElementDescription itemDesc = item.Tag as VisualElementDescription;
					if(null != itemDesc) {
						// Descriptions are compared by IEC type name, not by reference, so a
						// freshly fetched description still selects the matching item. Items whose
						// Tag is not a description are skipped.
						bFound = itemDesc.IECTypeName.Equals(desc.IECTypeName);
					}
					if(!bFound) {
						i++;
					}
				}
				// When nothing matches, this returns -1, meaning no selection.
				return bFound ? i : -1;
			}
			// Values that are not descriptions are handled by the base editor.
			return base.GetIndexToSelect(value);
		}
	}
}
