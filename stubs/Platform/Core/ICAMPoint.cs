// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMPoint
    {
        double Y { get; set; }

        double X { get; set; }

        object J { get; set; }

        int A { get; set; }

        double V { get; set; }
    }
}
