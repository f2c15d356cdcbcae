// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager21 : ILanguageModelManager20
    {
        object CreateTypifier(Guid appGuid, int arg1);

        bool IsHiddenVariable(ISignature signature, IVariable variable, GUIHidingFlags editor);

        IExprement FindExpressionAtSourcePosition(object position, object expression, out IPreCompileContext precom);

        void RemoveLanguageModelOfObject(object projectHandle, Guid guidCyclicFunction);

        ISignature6 GetSignatureForPrecompileID(int precompileId);

        IPreCompileContext GetPrecompileContextOfSignature(object sign);

        ISignature[] FindSignaturesByName(int projectHandle, Guid objectGuid, string stPOUName);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);

        ISignature[] FindSignaturesByName(int nProjectHandle, Guid empty, Guid callingObjectGuid, string stName);

        object CreateTypifier(Guid applicationGuid, int arg1, bool arg2, bool arg3);

        ISignature2[] GetAllMethods(ISignature6 signature, object applicationGuid);

        IVariable2[] GetAllVariables(ISignature2 signature, Guid guidApplication);

        ISignature2 GetBaseSignature(ISignature2 signCurrent, object applicationGuid);

        void PutLanguageModel(ETCGlobalVariable arg0, bool arg1);
        /// <summary>The reference of an expression in an instance of an online application.</summary>
        IVarRef GetVarReference(string stExpression, string stInstancePath);

        /// <summary>The reference of an expression at a position, where flow control monitors it.</summary>
        IVarRef GetFlowVarReference(string stExpression, string stInstancePath, long lPosition);

        object ConvertRaw(byte[] arg0, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType tgt, System.Guid applicationGuid, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder byteOrder);
    }
}
