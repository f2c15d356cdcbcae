// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IRequiredExternalMethods8 : PELTELOR.ElreVia.VisuGenerated.IRequiredExternalMethods7
    {
        void VisuFctConvertHighResToUtc(long liTime, PELTELOR.ElreVia.VisuGenerated.ISysTimeDate sysTimeDate);
    }
}
