/*
 * View callbacks for the advanced settings dialog: initialize, save, and cycle-step change.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace.Advanced
{
	interface IAdvancedSettingsDialogViewListener
	{
		void Initialize();
		void SaveChanges();
		
		void CycleStepChanged(ulong ulCycleStep);
	}
}
