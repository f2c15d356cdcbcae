// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate void FdtWriterCallback(PELTELOR.ElreVia.Core.Online.IDataNodeWriter writer, PELTELOR.ElreVia.Core.Objects.IFdtService fdtservice);
}
