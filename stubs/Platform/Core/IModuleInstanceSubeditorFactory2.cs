// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IModuleInstanceSubeditorFactory2 : PELTELOR.ElreVia.Composer.IModuleInstanceSubeditorFactory
    {
        PELTELOR.ElreVia.Composer.IModuleInstanceSubeditor Create(PELTELOR.ElreVia.Core.IModuleInstanceEditor arg0);
    }
}
