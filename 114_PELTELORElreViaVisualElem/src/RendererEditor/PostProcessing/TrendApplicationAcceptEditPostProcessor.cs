/*
 * Post-processor for trend elements after the application changes. It expects the data source in
 * selectionPrerequisites and the new application name in value, and keeps the trend recording
 * consistent with that application.
 */
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class TrendApplicationAcceptEditPostProcessor : TrendAbstractAcceptEditPostProcessor, IAcceptEditPostProcessor
	{
		private GenericVisualElem _visuElem;

		internal TrendApplicationAcceptEditPostProcessor(GenericVisualElem visuElem)
		{
			_visuElem = visuElem;
		}

		#region IAcceptEditPostProcessor Members

		public void PostProcess(object selectionPrerequisites, object value)
		{
			IVisualElemMember vemTrendRecording = _visuElem.GetVisualElemMember("m_sTrendRecording");

            IDataSourceObject datasourceSelection = selectionPrerequisites as IDataSourceObject;
            string stChangedApplication = value as string;
            // If either argument is null or of another type, the recording is cleared to the empty
            // string instead.
            if (null != datasourceSelection && null != stChangedApplication)
            {
                CheckAndAdjustTrendRecordingIfNecessary(datasourceSelection, vemTrendRecording, stChangedApplication);
            }
            else
            {
                if (null != vemTrendRecording)
                {
                    vemTrendRecording.Value = string.Empty;
                }
            }
		}

		#endregion
	}
}
