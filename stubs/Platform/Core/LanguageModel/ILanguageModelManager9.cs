// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager9 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager8
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext> LibraryContexts { get; }

        int PendingLibrariesInLoadQueue { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.AddLanguageModelEventArgs> AddLateLanguageModel;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs> CodeChanged;

        event System.EventHandler<PELTELOR.ElreVia.Core.LanguageModel.CompileEventArgs> BeforeCompile;

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid empty);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(string path);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid guid);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid applicationGuid, string arg1, bool arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();

        void RemoveLanguageModelOfObject(int nProjectHandle, System.Guid arg1);

        void PutLanguageModel(object dso, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string ident, bool arg1, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode standard);

        object CreateTypifier(object applicationGuid, int signatureId, bool arg2, bool arg3);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(System.Guid gdApp);

        bool Compile(System.Guid applicationGuid);

        bool IsUpToDate(System.Guid applicationGuid, out bool bCompiled);

        void GetDownloadIds(System.Guid applicationGuid, out System.Guid gdLast1, out System.Guid gdLast2);

        PELTELOR.ElreVia.Core.LanguageModel.IParser CreateParser(object arg0);
    }
}
