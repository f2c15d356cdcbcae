/*
 * Calls from the alarm table wizard view: Initialize takes the four action variables,
 * VisualElementChanged reports a new element choice, and Ok returns the element type name plus the
 * four variables.
 */
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	internal interface IAlarmTableWizardViewListener
	{
		void Initialize(string stAckSelectedVariable, string stAckAllVisibleVariable, string stHistoryVariable, string stFreezeScrolingPosVariable);
		void VisualElementChanged(VisualElementDescription visualElement);
		void Ok(out string stVisuElementTypeName, out string stAckSelectedVariable, out string stAckAllVisibleVariable, out string stHistoryVariable, out string stFreezeScrolingPosVariable);
	}
}
