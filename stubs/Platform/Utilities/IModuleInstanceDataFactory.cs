// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleInstanceDataFactory
    {
        string DataId { get; }

        IInstanceData Create(IModuleDataElemFactory instance, IModuleDataElem de, bool arg2);

        IModuleDataElem CreateElem(IModuleDataElemFactory instance);
    }
}
