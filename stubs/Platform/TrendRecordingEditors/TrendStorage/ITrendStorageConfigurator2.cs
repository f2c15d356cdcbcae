// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
    public interface ITrendStorageConfigurator2 : PELTELOR.ElreVia.Core.Objects.ITrendStorageConfigurator
    {
    }
}
