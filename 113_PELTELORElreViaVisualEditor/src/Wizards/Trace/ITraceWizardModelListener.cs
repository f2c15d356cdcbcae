/*
 * Receives from the trace wizard model its table model and whether OK is enabled.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	internal interface ITraceWizardModelListener
	{
		void SetTableModel( TraceWizardTreeTableModel tableModel );
		void SetOkEnabled( bool bEnabled );
	}
}
