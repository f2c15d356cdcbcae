// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager9 : ILanguageModelManager8
    {

        int PendingLibrariesInLoadQueue { get; }

        event EventHandler<CompileEventArgs> CodeChanged;

        IVarRef GetVarReference(Guid applicationGuid, string arg1, bool arg2);

        void PutLanguageModel(object dso, bool arg1);

        object CreateTypifier(object applicationGuid, int signatureId, bool arg2, bool arg3);

        bool Compile(Guid applicationGuid);

        void GetDownloadIds(Guid applicationGuid, out Guid gdLast1, out Guid gdLast2);

        IParser CreateParser(object scanner);

        Guid GetCompileContextGuidByName(string stName, string stVersion);

        IScope GlobalSignatures(bool bWithLibraries);

        IPreCompileContext[] PrecompileContexts { get; }
    }
}
