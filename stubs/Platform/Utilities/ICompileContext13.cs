// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface ICompileContext13 : PELTELOR.ElreVia.Core.LanguageModel.ICompileContext12
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.ISignature> AllSignatures { get; }

        void AddWatchVariable(string stName, object type, PELTELOR.ElreVia.Core.LanguageModel.IDataLocation location);

        PELTELOR.ElreVia.Core.LanguageModel.IVariable GetWatchVariable(string stName);

        PELTELOR.ElreVia.Core.LanguageModel.IVariable AddWatchVariable(string stName, object type);

        void RemoveWatchVariables();

        string GetDisassembly(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetCompiledPOUById(object id);
    }
}
