/*
 * Post-processor for trend elements after the data source changes. PostProcess fetches the
 * application and trend recording members and passes the accepted value to both handlers. Each
 * handler acts only when the value has its type: an IDataSourceObject for a chosen data source, or
 * an IMetaObjectStub for the local application, as DataSourceEditor.AcceptEdit hands over. Both
 * handlers keep the application and the recording pointing at names that exist, choosing the
 * alphabetically first one when the stored name is gone.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject.Provider;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.DataSourcesObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class TrendDataSourceAcceptEditPostProcessor : TrendAbstractAcceptEditPostProcessor, IAcceptEditPostProcessor
	{
		private GenericVisualElem _visuElem;

		internal TrendDataSourceAcceptEditPostProcessor(GenericVisualElem visuElem)
		{
			_visuElem = visuElem;
		}

		#region IAcceptEditPostProcessor Members

        private void PostProcessDatasource(IDataSourceObject datasource, IVisualElemMember vemApplication, IVisualElemMember vemTrendRecording)
		{
            if ((null != datasource) && (null != vemApplication))
			{
                // Distinct application names come from the recording manager entries in the data
                // source's last browse result.
                string stCurrentlyStoredApplication = GetCurrentlyStoredValue(vemApplication);
                List<string> lstNewApplications = new List<string>();

                IEnumerable<IAdditionalBrowseInfo> enumAddInfos = datasource.LastAdditionalBrowseInfoResult;
                foreach (IAdditionalBrowseInfo iAdditionalBrowseInfo in enumAddInfos)
                {
                    ITrendRecordingManagerInfo iTrendRecordingManagerInfo = iAdditionalBrowseInfo as ITrendRecordingManagerInfo;
                    if (null != iTrendRecordingManagerInfo)
                    {
                        if (false == lstNewApplications.Contains(iTrendRecordingManagerInfo.Application))
                        {
                            lstNewApplications.Add(iTrendRecordingManagerInfo.Application);
                        }
                    }
                }

                // Example: stored "" with browse entries App2, App1, App2 gives App1, App2 after
                // sorting, so the application becomes "App1". With no entries, the stored
                // application is kept.
                if (0 < lstNewApplications.Count)
                {
                    lstNewApplications.Sort();
                    if (false == lstNewApplications.Contains(stCurrentlyStoredApplication))
                    {
                        stCurrentlyStoredApplication = lstNewApplications[0];
                        // Adjust application
                        vemApplication.Value = stCurrentlyStoredApplication;
                    }
                }

                // The recording is checked against the application as it stands after the
                // adjustment above, so this call must come after it.
                CheckAndAdjustTrendRecordingIfNecessary(datasource, vemTrendRecording, stCurrentlyStoredApplication);
			}
		}

        private void PostProcessLocalApplication(IMetaObjectStub mosAppl, IVisualElemMember vemApplication, IVisualElemMember vemTrendRecording)
		{
            if ((null != mosAppl) && (null != vemApplication))
            {
                // The empty string is the local application value, matching the empty-tagged entry
                // of DataSourceEditor.
                vemApplication.Value = string.Empty;    // Local application

                if (null != vemTrendRecording)
                {
                    string stCurrentTrendRecording = GetCurrentlyStoredValue(vemTrendRecording);
                    List<string> lstNewTrendRecordings = new List<string>();
                    List<IMetaObjectStub> mosTrendRecordingManagers = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(mosAppl.ProjectHandle, typeof(ITrendRecordingManagerObject), mosAppl.ObjectGuid);

                    // Recordings are read from the application's recording manager only when there
                    // is exactly one manager; otherwise the list stays empty.
                    if (null != mosTrendRecordingManagers && 1 == mosTrendRecordingManagers.Count)
                    {
                        List<IMetaObjectStub> mosTrendRecordings = APEnvironment.ObjectMgrUtilities.GetAllMetaObjectStubs(mosAppl.ProjectHandle, typeof(ITrendRecordingObject2), mosTrendRecordingManagers[0].ObjectGuid);
                        if (null != mosTrendRecordings)
                        {
                            foreach (IMetaObjectStub mostrendrecording in mosTrendRecordings)
                            {
                                lstNewTrendRecordings.Add(mostrendrecording.Name);
                            }
                        }
                    }

                    // Unlike the data source path, an empty list here clears the recording instead
                    // of keeping it; a recording that is still present is kept.
                    bool bAdjustJobProperty = false;
                    string stNewTrendRecordingValue = null;
                    if (0 < lstNewTrendRecordings.Count)
                    {
                        lstNewTrendRecordings.Sort();
                        if (false == lstNewTrendRecordings.Contains(stCurrentTrendRecording))
                        {
                            stNewTrendRecordingValue = lstNewTrendRecordings[0];
                            bAdjustJobProperty = true;
                        }
                    }
                    else
                    {
                        stNewTrendRecordingValue = string.Empty;
                        bAdjustJobProperty = true;
                    }
                    if (bAdjustJobProperty)
                    {
                        vemTrendRecording.Value = stNewTrendRecordingValue;
                    }
                }
            }
		}

		public void PostProcess(object selectionPrerequisites, object value)
		{
            // selectionPrerequisites is not used by this post-processor.
            IVisualElemMember vemApplication = _visuElem.GetVisualElemMember("m_sApplication", true, null);
            IVisualElemMember vemTrendRecording = _visuElem.GetVisualElemMember("m_sTrendRecording", true, null);

            // Each handler returns without changes when its cast yields null.
            PostProcessDatasource(value as IDataSourceObject, vemApplication, vemTrendRecording);
            PostProcessLocalApplication(value as IMetaObjectStub, vemApplication, vemTrendRecording);
		}

		#endregion
	}
}
