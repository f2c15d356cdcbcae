// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IVisuGlobalContextAccess2 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess
    {
        void SetVisuDummyTextProperties(PELTELOR.ElreVia.Core.IVisuStructTextProperties textProps);

        void SetVisuGlobalsbWString(bool bUseWstring);

        void SetVisuGlobalsVisualizationOnline(bool bOnline);

        PELTELOR.ElreVia.Core.IVisuStructTextProperties GetVisuDummyTextProperties();
    }
}
