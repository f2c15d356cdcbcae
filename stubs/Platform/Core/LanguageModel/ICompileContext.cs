// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompileContext
    {
        ISignature[] AllSignatures { get; }

        ICodegenerator Codegenerator { get; }

        Guid ApplicationGuid { get; }

        ISignature GetSignatureById(int baseSignatureId);

        IBreakpoint GetBreakpointByCodePosition(ushort area, uint uiOffsetBP, ref ICompiledPOU compiledPOU);

        ICompiledPOU GetCompiledPOUById(object id);

        ICompiledPOU GetTaskSuccessor(ICompiledPOU currentPOU, ISignature sign);

        ICompiledPOU GetPOUByCodePosition(object area, uint offset);

        IScope CreateGlobalIScope();

        ISignature GetSignature(string objectGuid);

        ISignature GetSignature(System.Guid objectGuid);

        IScope CreateIScope(int id);

        ISignature[] GetSubSignatures(object objectGuid);

        string[] InstancePaths(object sign, out IVariable[] varStackPath, out ISignature[] declaringSignaturesPath);

        IDataLocation LocateAddress(ref bool isExternBit, object directAddress);

        string[] SubElements(string stSignatureName, string stElem, out bool bRetain);
    }
}
