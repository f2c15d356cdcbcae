// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IComposerExtension
    {
        PELTELOR.ElreVia.Utilities.IModuleInstanceDataFactory[] InstanceDataFactories { get; }

        string ExtensionPrefix { get; }

        PELTELOR.ElreVia.Utilities.IDeclSpec DeclSpec { get; }

        object SubeditorFactories { get; }

        object GeneratorFactories { get; }
    }
}
