// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAutoNameService
    {
        string GetNameProposal(int projectHandle, System.Guid objectGuid, string stBoxType);
    }
}
