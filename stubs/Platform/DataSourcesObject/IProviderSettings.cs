// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DataSourcesObject
{
    public interface IProviderSettings
    {
        bool SupportsFeature(EFeatures eRequiredFeature);
    }
}
