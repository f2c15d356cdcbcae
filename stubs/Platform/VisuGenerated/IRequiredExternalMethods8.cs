// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IRequiredExternalMethods8 : IRequiredExternalMethods7
    {
        void VisuFctConvertHighResToUtc(long liTime, ISysTimeDate sysTimeDate);
    }
}
