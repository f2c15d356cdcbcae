// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IComposerExtension2 : PELTELOR.ElreVia.Composer.IComposerExtension
    {
        string ExtensionPrefix { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.IInsertDeclSpec> InsertDeclSpecs { get; }

        void SetDefaultModuleInstanceData(PELTELOR.ElreVia.Utilities.ISec delegateSec, PELTELOR.ElreVia.Composer.IModuleInstanceObject mio);

        void SetComposerHelperClass(PELTELOR.ElreVia.Core.IComposerHelper arg0);
    }
}
