// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager24
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext> LibraryContexts { get; }

        int PendingLibrariesInLoadQueue { get; }

        void GetDownloadIds(System.Guid applicationGuid, ref System.Guid code, ref System.Guid data);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid empty);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignature(object objectGuid, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext precomp);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature> GetAllMethods(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 arg0, object applicationGuid);

        object[] CheckInterfaceLibraryCompatibility(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context1, PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context2);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);
    }
}
