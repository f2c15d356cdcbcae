// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IPlaceholderLibManItem3 : PELTELOR.ElreVia.Core.Objects.IPlaceholderLibManItem2
    {
        bool ResolutionNotRequired { get; }
    }
}
