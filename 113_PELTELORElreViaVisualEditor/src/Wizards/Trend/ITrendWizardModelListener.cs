/*
 * Receives from the trend wizard model its table model, the OK button state and error messages to
 * show.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trend
{
	internal interface ITrendWizardModelListener
	{
		void SetTableModel(TrendWizardTreeTableModel tableModel);
		void SetOkEnabled(bool bEnabled);
		void ShowError(string stErrorMsg);
	}
}
