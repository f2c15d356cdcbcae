// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext12 : PELTELOR.ElreVia.Core.ICompileContext11
    {
        int PointerSize { get; }

        object FindChangedObjects();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignatureById(int parentSignatureId);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignature(string arg0);

        System.Collections.Generic.IList<PELTELOR.ElreVia.Core.ICompiledPOU4> GetAllCompiledPOUsEx();

        PELTELOR.ElreVia.Core.IDataManager GetDataManager();
    }
}
