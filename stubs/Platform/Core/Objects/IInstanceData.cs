// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInstanceData
    {
        PELTELOR.ElreVia.Core.Objects.IInstanceDataDiff Diff(PELTELOR.ElreVia.Composer.ICompileInfo ci, PELTELOR.ElreVia.Composer.IModule newMetaData);
    }
}
