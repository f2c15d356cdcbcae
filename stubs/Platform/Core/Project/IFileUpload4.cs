// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Project
{
    public interface IFileUpload4 : IFileUpload3
    {
    }
}
