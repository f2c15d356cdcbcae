/*
 * Receives from the alarm table wizard model the element list, the selected element, the table
 * model and whether OK is enabled.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	internal interface IAlarmTableWizardModelListener
	{
		void SetVisualElements(VisualElementDescription[] visualElements);
		void SelectVisualElement(VisualElementDescription visualElement);
		void SetTableModel(AlarmTableWizardTreeTableModel tableModel);
		void SetOkEnabled(bool bEnabled);
	}
}
