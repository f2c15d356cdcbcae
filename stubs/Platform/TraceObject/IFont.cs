// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TraceObject
{
    public interface IFont
    {
        object Size { get; set; }

        object Name { get; set; }
    }
}
