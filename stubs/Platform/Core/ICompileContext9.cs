// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICompileContext9 : PELTELOR.ElreVia.Utilities.ICompileContext8
    {
        PELTELOR.ElreVia.Core.IApplicationContent GetApplicationContent();
    }
}
