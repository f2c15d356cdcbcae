// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IHostParameterSet
    {
        void RemoveParameter(long i);

        bool Contains(long i);

        IParameter GetParameter(long arg0);
    }
}
