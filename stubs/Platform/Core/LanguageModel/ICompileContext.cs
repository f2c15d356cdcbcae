// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext
    {
        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllSignatures { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ICodegenerator Codegenerator { get; }

        System.Guid ApplicationGuid { get; }

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignatureById(int baseSignatureId);

        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint GetBreakpointByCodePosition(ushort area, uint uiOffsetBP, out PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetCompiledPOUById(object id);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetTaskSuccessor(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU currentPOU, PELTELOR.ElreVia.Core.LanguageModel.ISignature sign);

        PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU GetPOUByCodePosition(object area, uint arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateGlobalIScope();

        PELTELOR.ElreVia.Core.LanguageModel.ISignature GetSignature(string objectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IScope CreateIScope(int id);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] GetSubSignatures(object objectGuid);

        string[] InstancePaths(object sign, out PELTELOR.ElreVia.Core.LanguageModel.IVariable[] varStackPath, out PELTELOR.ElreVia.Core.LanguageModel.ISignature[] declaringSignaturesPath);

        PELTELOR.ElreVia.Core.LanguageModel.IDataLocation LocateAddress(ref bool isExternBit, object directAddress);

        string[] SubElements(string stSignatureName, string stElem, out bool bRetain);
    }
}
