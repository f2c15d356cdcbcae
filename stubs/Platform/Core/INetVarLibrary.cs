// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface INetVarLibrary
    {
        INetVarParameter[] Parameter { get; }

        string LibraryName { get; }

        ISignature FindNetVarManager();

        ISignature FindRxDiagnosis();

        ISignature FindTxDiagnosis();

        ISignature FindDataItemDUT();

        ISignature FindRxFB();

        ISignature FindTxFB();
    }
}
