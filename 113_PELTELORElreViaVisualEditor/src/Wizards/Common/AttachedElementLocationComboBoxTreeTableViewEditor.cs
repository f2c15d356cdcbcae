/*
 * Tree table cell editor with an icon combo box whose items are the locations that a provider
 * allows for the edited node. BeginEdit rebuilds the item list on each edit, and GetIndexToSelect
 * then matches a location description against that same list. GetIndexToSelect therefore needs
 * BeginEdit to have run first, because the list field is unset until then.
 */
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	internal sealed class AttachedElementLocationComboBoxTreeTableViewEditor : IconComboBoxTreeTableViewEditor
	{
		#region Fields

		private IElementLocationProvider			_elementLocationProvider;
		private List<IconComboBoxItem>				_lstToUse;

		#endregion

		#region Constructor
		internal AttachedElementLocationComboBoxTreeTableViewEditor( IElementLocationProvider elementLocationProvider )
			:base(new List<IconComboBoxItem>())
		{
			_elementLocationProvider = elementLocationProvider;
		}
		#endregion

		#region Overrides TreeTableViewEditor

		public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// The list is kept in a field so that GetIndexToSelect searches exactly the items
			// shown in this edit.
			_lstToUse = _elementLocationProvider.GetPossibleLocations(node);

			base.Items = _lstToUse.ToArray( ) ;
			return base.BeginEdit (node, nColumnIndex, cImmediate, ref bEditComplete);
		}

		public override int GetIndexToSelect(object value)
		{
			if( value is AttachedElementLocationDescription )
			{
				AttachedElementLocationDescription attachedElementLocationDescription = (AttachedElementLocationDescription) value;

				bool bFound = false;
				int nIndexToSelect = 0;
				// Linear search that matches on the Location value rather than on object identity,
				// skipping items whose Tag is not a location description; with no match, index 0
				// is selected.
				while(!bFound && nIndexToSelect < _lstToUse.Count)
				{
					IconComboBoxItem possibleItem = _lstToUse[nIndexToSelect];
					AttachedElementLocationDescription possibleLocation = possibleItem.Tag as AttachedElementLocationDescription;

					if(possibleLocation!=null)
					{
						bFound = possibleLocation.Location == attachedElementLocationDescription.Location;
					}

					if(!bFound)
					{
						nIndexToSelect ++;
					}
				}
				if(!bFound)
				{
					nIndexToSelect = 0;
				}

				return nIndexToSelect;
			}

			return base.GetIndexToSelect (value);
		}
		#endregion
	}
}
