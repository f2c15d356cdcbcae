// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableInputEvent3 : IAvailableInputEvent2
    {
        string LocalizedDescription { get; }
    }
}
