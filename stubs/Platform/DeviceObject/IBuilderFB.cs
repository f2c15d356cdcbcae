// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IBuilderFB
    {
        void SetInitialize(string fbInitMethod);

        void AddCyclicCall(string arg0, CallSpec time, TaskSpec current);
    }
}
