// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine6 : PELTELOR.ElreVia.Core.IEngine5
    {
        void Initialize(string productPathComponent);
    }
}
