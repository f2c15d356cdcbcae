// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Utilities
{
    public interface IModuleDefaultAllocation2 : IModuleDefaultAllocation
    {
        void SetDefaultModuleInstance(PELTELOR.ElreVia.Composer.IModuleInstanceObject mio);
    }
}
