// Stand-in for the platform's IDirectoryFunctionService interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDirectoryFunctionService3 : IDirectoryFunctionService2
    {
    }
}
