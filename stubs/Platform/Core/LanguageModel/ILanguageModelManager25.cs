// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager25 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager24
    {
        event System.EventHandler BeforeClearAll;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs> AfterLocation;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs> BeforeCompile;

        object CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string type, bool bVersion3532x3540, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid parentObjectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid parentObjectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(object objectGuid);

        int CalculatePointerSize(System.Guid value);

        void PutLanguageModel(PELTELOR.ElreVia.GVLObject.IPersistentGVLObject3 persObj, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();
    }
}
