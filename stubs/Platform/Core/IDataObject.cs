// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDataObject
    {
        void SetData(string arg0, string selection);
    }
}
