/*
 * Chooses which application filter, if any, the application editor of a visual element uses.
 */
namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Application
{
    internal static class ApplicationFilterFactory
    {
        internal static IApplicationFilter CreateInstance(GenericVisualElem visuElem)
        {
            IApplicationFilter filter = null;
            bool bTrendRecordingFilter = "Trend".Equals(visuElem.ElementName) && "VisuFbElemTrend".Equals(visuElem.TypeName);
            if (bTrendRecordingFilter)
            {
                filter = new TrendRecordingApplicationFilter();
            }

            // Null for every other element, and ApplicationEditor then offers every browsed
            // application.
            return filter;
        }
    }
}
