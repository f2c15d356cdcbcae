// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IFileUpload3 : PELTELOR.ElreVia.Core.IFileUpload2
    {
        void SetHostPath(string stPathHost);
    }
}
