// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IPlaceholderLibManItem3 : IPlaceholderLibManItem2
    {
        bool ResolutionNotRequired { get; }
    }
}
