// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingEditors.TrendStorage
{
    public interface ITrendStorageConfigurator2 : ITrendStorageConfigurator
    {
        void Initialize(IObject obj);
    }
}
