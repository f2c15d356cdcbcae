// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceObjectWithFlags
    {
        void SetFlag(DataSourceObjectFlags flag, bool value);
    }
}
