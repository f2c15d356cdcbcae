// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IVisualElementIdentification4 : PELTELOR.ElreVia.VisualElem.IVisualElementIdentification3
    {
        PELTELOR.ElreVia.VisualElemRepository.Profiles.IRepositoryProfile InstallationProfile { get; set; }

        bool Visible { get; }

        string GetVisualElemDelegateGuid();

        int GetSortFlag();
    }
}
