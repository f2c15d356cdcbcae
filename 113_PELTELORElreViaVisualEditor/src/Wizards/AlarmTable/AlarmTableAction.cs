/*
 * Alarm table actions, each matching one variable in the wizard's Initialize.
 */
namespace PELTELOR.ElreVia.VisualEditor.Wizards.AlarmTable
{
	internal enum AlarmTableAction
	{
		AcknowledgeSelected,
		AcknowledgeAllVisible,
		History,
		FreezeScrollingPosition
	}
}
