// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Core
{
    public interface IModuleInstanceSubeditorFactory2 : IModuleInstanceSubeditorFactory
    {
        IModuleInstanceSubeditor Create(IModuleInstanceEditor arg0);
    }
}
