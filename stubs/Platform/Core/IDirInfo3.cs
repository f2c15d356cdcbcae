// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IDirInfo3 : PELTELOR.ElreVia.Utilities.IDirInfo2
    {
        uint Size { get; set; }
    }
}
