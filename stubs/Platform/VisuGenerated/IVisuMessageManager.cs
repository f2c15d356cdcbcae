// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisuGenerated
{
    public interface IVisuMessageManager
    {
        void Initialize(int nProjectHandle, System.Guid empty);

        void AddError(string stErrorMessage, int arg1);
    }
}
