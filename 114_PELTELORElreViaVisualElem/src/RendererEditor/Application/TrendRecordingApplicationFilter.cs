/*
 * Accepts an application only if the data source's last browse result holds a trend recording
 * manager info naming that same application.
 */
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    internal sealed class TrendRecordingApplicationFilter: IApplicationFilter
    {
        /// <inheritdoc />
        public bool IsRevelantApplication(string stApplication, DataSourcesObject.IDataSourceObject datasource)
        {
            IEnumerable<DataSourcesObject.Provider.IAdditionalBrowseInfo> enumerable = datasource.LastAdditionalBrowseInfoResult;
            foreach (DataSourcesObject.Provider.IAdditionalBrowseInfo additionalBrowseInfo in enumerable)
            {
                // Other kinds of browse info are skipped; the name comparison is ordinal and
                // case-sensitive.
                DataSourcesObject.Provider.ITrendRecordingManagerInfo trendRecordingManagerInfo = additionalBrowseInfo as DataSourcesObject.Provider.ITrendRecordingManagerInfo;
                // If the datasource has already browsed for trend recording managers then verify if it contains in any the desired application.
                if (trendRecordingManagerInfo != null)
                {
                    if (stApplication.Equals(trendRecordingManagerInfo.Application))
                    {
                        return true;
                    }
                }
            }

            // Also reached when the result is empty, so an application stays hidden until a trend
            // recording browse has listed it.
            return false;
        }
    }
}
