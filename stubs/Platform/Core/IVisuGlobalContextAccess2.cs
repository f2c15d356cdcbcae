// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisuGenerated;

namespace PELTELOR.ElreVia.Core
{
    public interface IVisuGlobalContextAccess2 : IVisuGlobalContextAccess
    {
        void SetVisuDummyTextProperties(IVisuStructTextProperties textProps);

        void SetVisuGlobalsbWString(bool bUseWstring);

        void SetVisuGlobalsVisualizationOnline(bool bOnline);

        IVisuStructTextProperties GetVisuDummyTextProperties();
    }
}
