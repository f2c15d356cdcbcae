// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager17 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager16
    {
        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler BeforeLocation;

        event PELTELOR.ElreVia.Core.LanguageModel.AddLanguageModelEventHandler AddLateLanguageModel;

        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler AfterLocation;

        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler AfterCompile;

        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler BeforeCompile;

        bool IsExcludedFromBuild(object projectHandle, object objectGuid);
    }
}
