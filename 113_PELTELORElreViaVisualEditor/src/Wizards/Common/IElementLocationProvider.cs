/*
 * Supplies the combo box items for the locations allowed for a given tree table node.
 */
using System.Collections.Generic;
using System.Resources;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	internal interface IElementLocationProvider
	{
		List<IconComboBoxItem> GetPossibleLocations(TreeTableViewNode node);
	}
}
