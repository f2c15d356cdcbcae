/*
 * Data for the trace wizard: the seven control variables, a struct holding one variable name for
 * each of them, and a struct describing one variable to generate with its type, visual element and
 * element text.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualEditor.Wizards.Common;

namespace PELTELOR.ElreVia.VisualEditor.Wizards.Trace
{
	internal enum TraceControlVariable
	{
		ResetTrigger,
		Start,
		Stop,
		Store,
		StoreFilename,
		Restore,
		RestoreFilename
	}

	internal struct TraceControlVariables
	{
		internal string m_stResetTrigger;
		internal string m_stStart;
		internal string m_stStop;
		internal string m_stStore;
		internal string m_stStoreFilename;
		internal string m_stRestore;
		internal string m_stRestoreFilename;
	}

	internal struct TraceControlVariableGenerationInfo
	{
		internal TraceControlVariable				m_ControlVariable;			//control variable
		internal string								m_stVariable;

		internal string								m_stType;
		internal VisualElementDescription			m_visuElement;
		internal string								m_stElementText;
	}
}
