// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICAMPoint2 : ICAMPoint
    {
        bool IsJEditable { get; set; }

        bool IsAEditable { get; set; }

        bool IsVEditable { get; set; }

        bool IsYEditable { get; set; }
    }
}
