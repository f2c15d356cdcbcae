// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IFileUpload3 : IFileUpload2
    {
        void SetHostPath(string stPathHost);
    }
}
