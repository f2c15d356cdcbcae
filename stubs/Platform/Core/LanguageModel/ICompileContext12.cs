// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext12 : ICompileContext11
    {
        int PointerSize { get; }

        object FindChangedObjects();

        ISignature GetSignatureById(int parentSignatureId);

        ISignature GetSignature(string arg0);

        IList<ICompiledPOU4> GetAllCompiledPOUsEx();

        IDataManager GetDataManager();
    }
}
