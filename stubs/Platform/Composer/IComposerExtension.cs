// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IComposerExtension
    {
        IModuleInstanceDataFactory[] InstanceDataFactories { get; }

        string ExtensionPrefix { get; }

        IDeclSpec DeclSpec { get; }

        PELTELOR.ElreVia.Composer.IModuleInstanceSubeditorFactory[] SubeditorFactories { get; }

        PELTELOR.ElreVia.Composer.IGeneratorFactory[] GeneratorFactories { get; }
    }
}
