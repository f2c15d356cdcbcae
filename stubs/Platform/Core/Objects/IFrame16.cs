// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IFrame16 : PELTELOR.ElreVia.Core.Objects.IFrame15
    {
        event System.EventHandler MainFormClosing;
    }
}
