// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IEngine6 : IEngine5
    {
        void Initialize(string productPathComponent);
    }
}
