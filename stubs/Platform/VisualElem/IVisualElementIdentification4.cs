// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification4 : IVisualElementIdentification3
    {
        IRepositoryProfile InstallationProfile { get; set; }

        bool Visible { get; }

        string GetVisualElemDelegateGuid();

        int GetSortFlag();
    }
}
