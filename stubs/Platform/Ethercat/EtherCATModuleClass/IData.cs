// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Ethercat.EtherCATModuleClass
{
    public interface IData
    {
        byte[] Value { get; }
        INumerics Numerics { get; }
    }
}
