// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface INetVarLibrary
    {
        PELTELOR.ElreVia.ApplicationObject.INetVarParameter[] Parameter { get; }

        string LibraryName { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindNetVarManager();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindRxDiagnosis();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindTxDiagnosis();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindDataItemDUT();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindRxFB();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindTxFB();
    }
}
