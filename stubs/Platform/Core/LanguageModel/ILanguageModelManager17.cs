// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager17 : ILanguageModelManager16
    {
        event CompileEventHandler BeforeLocation;

        event AddLanguageModelEventHandler AddLateLanguageModel;

        event CompileEventHandler AfterLocation;

        event CompileEventHandler AfterCompile;

        event CompileEventHandler BeforeCompile;

        bool IsExcludedFromBuild(object projectHandle, object objectGuid);
    }
}
