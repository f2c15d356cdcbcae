/*
 * Notifications a view sends to appearance settings logic: setup with record and diagram,
 * background color edits, reset and saving as default.
 */
using System.Drawing;

using TraceObjectApi = PELTELOR.ElreVia.TraceObject;

namespace PELTELOR.ElreVia.Trace.Configuration.Appearance
{
	internal interface IAppearanceSettingsControlViewListener
	{
		void Initialize(TraceObjectApi.ITraceRecord6 traceRecordWorkingCopy, TraceObjectApi.ITraceDiagram traceDiagram);

		void BackColorChanged(Color color);

		void BackColorOnSelectionChanged(Color color);

		void Reset();

		void UseAsDefault();
	}
}
