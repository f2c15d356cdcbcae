// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface ISubElements
    {
        object this[string cAN_NODEGUARDING_LIFETIMEFACTOR] { get; }

        bool Contains(string cAN_NODEGUARDING_LIFETIMEFACTOR);
    }
}
