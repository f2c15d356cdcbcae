// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstanceDataFactory
    {
        string DataId { get; }

        PELTELOR.ElreVia.Core.Objects.IInstanceData Create(PELTELOR.ElreVia.Core.Objects.IModuleDataElemFactory instance, PELTELOR.ElreVia.Composer.IModuleDataElem de, bool arg2);

        PELTELOR.ElreVia.Composer.IModuleDataElem CreateElem(PELTELOR.ElreVia.Core.Objects.IModuleDataElemFactory instance);
    }
}
