// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager9 : ILanguageModelManager8
    {
        IEnumerable<IPreCompileContext> LibraryContexts { get; }

        int PendingLibrariesInLoadQueue { get; }

        event EventHandler<AddLanguageModelEventArgs> AddLateLanguageModel;

        event EventHandler<CompileEventArgs> CodeChanged;

        event EventHandler<CompileEventArgs> BeforeCompile;

        IPreCompileContext GetPrecompileContext(Guid empty);

        IVarRef GetVarReference(string path);

        ICompileContext GetCompileContext(Guid guid);

        IVarRef GetVarReference(Guid applicationGuid, string arg1, bool arg2);

        IConverterFromIEC GetConverterFromIEC();

        void RemoveLanguageModelOfObject(int nProjectHandle, Guid arg1);

        void PutLanguageModel(object dso, bool arg1);

        IPreCompileContext[] AllPreCompileContexts(bool bSearchInResources, bool bSearchInLibraries);

        IScanner CreateScanner(string ident, bool arg1, bool arg2, bool arg3, bool arg4);

        ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode standard);

        object CreateTypifier(object applicationGuid, int signatureId, bool arg2, bool arg3);

        ICompileContext GetReferenceContextIfAvailable(Guid gdApp);

        bool Compile(Guid applicationGuid);

        bool IsUpToDate(Guid applicationGuid, out bool bCompiled);

        void GetDownloadIds(Guid applicationGuid, out Guid gdLast1, out Guid gdLast2);

        IParser CreateParser(object arg0);
    }
}
