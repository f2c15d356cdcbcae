/*
 * Supplies combo box items for the visual elements possible for a tree table node.
 */
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Common
{
	internal interface IVisualElementDescriptionProvider
	{
		System.Collections.Generic.List<IconComboBoxItem> GetPossibleVisualElements(TreeTableViewNode node);
	}
}
