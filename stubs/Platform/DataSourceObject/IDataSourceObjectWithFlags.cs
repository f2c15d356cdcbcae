// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDataSourceObjectWithFlags
    {
        void SetFlag(PELTELOR.ElreVia.DataSourceObject.DataSourceObjectFlags flag, bool value);
    }
}
