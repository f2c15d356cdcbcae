// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IFbInstance
    {
        PELTELOR.ElreVia.DeviceObject.IInstance Instance { get; }

        string FbName { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.ICyclicCall> CyclicCalls { get; }
    }
}
