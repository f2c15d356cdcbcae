/*
 * Helpers shared by the trend post-processors. One reads a member's stored text, never returning
 * null. The other makes sure the trend recording member names a recording that the data source
 * reports for a given application.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.DataSourcesObject.Provider;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal abstract class TrendAbstractAcceptEditPostProcessor
	{
		protected string GetCurrentlyStoredValue(IVisualElemMember vem)
		{
			// A null value becomes the empty string, so the Contains checks in callers always
			// compare against a real string.
			string stCurrentlyStoredValue = null;
			if (null != vem.Value)
			{
				stCurrentlyStoredValue = vem.Value.ToString();
			}
			if (null == stCurrentlyStoredValue)
			{
				stCurrentlyStoredValue = string.Empty;
			}
			return stCurrentlyStoredValue;
		}

		/// <summary>
		/// Collects recording names from the data source's last browse result, only for recording
		/// managers whose application equals stApplication exactly, so stApplication must not be
		/// null. Example: current "Rec9" with found "RecB" and "RecA" sorts to RecA, RecB and
		/// stores "RecA". When no recording is found, the member is left as it is.
		/// </summary>
		protected void CheckAndAdjustTrendRecordingIfNecessary(IDataSourceObject datasource, IVisualElemMember vemTrendRecording, string stApplication)
		{
			if (null != vemTrendRecording)
			{
				string stCurrentTrendRecording = GetCurrentlyStoredValue(vemTrendRecording);
				IEnumerable<IAdditionalBrowseInfo> enumAddInfos = datasource.LastAdditionalBrowseInfoResult;
				List<string> lstNewTrendRecordings = new List<string>();
				foreach (IAdditionalBrowseInfo iAdditionalBrowseInfo in enumAddInfos)
				{
					ITrendRecordingManagerInfo iTrendRecordingManagerInfo = iAdditionalBrowseInfo as ITrendRecordingManagerInfo;
					if (null != iTrendRecordingManagerInfo)
					{
						if (stApplication.Equals(iTrendRecordingManagerInfo.Application))
						{
							ITrendRecordingInfo[] arriTrendRecordingInfo = iTrendRecordingManagerInfo.GetTrendRecordings();
							if (null != arriTrendRecordingInfo && 0 != arriTrendRecordingInfo.Length)
							{
								foreach (ITrendRecordingInfo trendrecordinginfo in arriTrendRecordingInfo)
								{
									lstNewTrendRecordings.Add(trendrecordinginfo.Name);
								}
							}
						}
					}
				}
				if (0 < lstNewTrendRecordings.Count)
				{
					lstNewTrendRecordings.Sort();
					if (false == lstNewTrendRecordings.Contains(stCurrentTrendRecording))
					{
						vemTrendRecording.Value = lstNewTrendRecordings[0];
					}
				}
			}
		}
	}
}
