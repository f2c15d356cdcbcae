// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleReferenceObject : PELTELOR.ElreVia.Core.Objects.IObject, PELTELOR.ElreVia.Core.IModuleConnection
    {
        PELTELOR.ElreVia.Composer.IModuleInstance Target { get; }

        string TargetPath { get; }

        PELTELOR.ElreVia.Composer.IModuleSlotObject ParentSlotObject { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }

        PELTELOR.ElreVia.Composer.IModuleInstanceObject GetTarget(int nProj, System.Guid gdParent);

        void SetTargetPath(System.Collections.Generic.IList<string> path);
    }
}
