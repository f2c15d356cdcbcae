// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate object FdtReaderCallback(PELTELOR.ElreVia.Core.Online.IServiceTagReader reader, PELTELOR.ElreVia.Core.Objects.IFdtService fdtservice);
}
