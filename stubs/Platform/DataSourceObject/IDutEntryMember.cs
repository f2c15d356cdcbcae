// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DataSourceObject
{
    public interface IDutEntryMember
    {
        string GetVariable();

        int GetOffset();
    }
}
