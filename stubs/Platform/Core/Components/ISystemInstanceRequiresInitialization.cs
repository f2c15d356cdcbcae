// Stand-in for the platform's component model: a system instance called once all system instances exist.
namespace PELTELOR.ElreVia.Core.Components
{
    public interface ISystemInstanceRequiresInitialization
    {
        void OnAllSystemInstancesAvailable();
    }
}
