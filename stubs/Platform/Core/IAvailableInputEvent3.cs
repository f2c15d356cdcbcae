// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IAvailableInputEvent3 : PELTELOR.ElreVia.Core.IAvailableInputEvent2
    {
        string LocalizedDescription { get; }
    }
}
