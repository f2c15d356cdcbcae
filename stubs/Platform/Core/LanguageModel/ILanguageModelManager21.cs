// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.EthercatModularDevice;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager21
    {
        IPreCompileContext[] LibraryContexts { get; }

        event Func<object, object, bool> SignatureDeleted;

        event SignatureChangedEventHandler SignatureChanged;

        event SignatureChangedEventHandler SignatureInserted;

        ITypeInfo TypeInfo { get; }

        int PendingLibrariesInLoadQueue { get; }

        event CompileEventHandler BeforeCompile;

        IConverterFromIEC GetConverterFromIEC();

        object CreateTypifier(Guid appGuid, int arg1);

        bool IsExcludedFromBuild(object projectHandle, object objectGuid);

        ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        IPreCompileContext GetPrecompileContext(Guid objectGuid);

        IScanner CreateScanner(string stName, bool arg1, bool arg2, bool arg3, bool arg4);

        ICompileContext GetReferenceContextIfAvailable(Guid appGuid);

        IParser CreateParser(IScanner scanner);

        bool IsHiddenVariable(ISignature6 arg0, IVariable variable, GUIHidingFlags editor);

        bool IsHiddenSignature(ISignature sign, GUIHidingFlags editor);

        IExprement FindExpressionAtSourcePosition(object position, object expression, out IPreCompileContext precom);

        IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        ISignature FindSignature(Guid objectGuid, out IPreCompileContext context);

        void RemoveLanguageModelOfObject(object projectHandle, Guid guidCyclicFunction);

        ICompileContext GetCompileContext(Guid applicationGuid);

        ISignature6 GetSignatureForPrecompileID(int precompileId);

        IPreCompileContext GetPrecompileContextOfSignature(object sign);

        string GetApplicationNameByGuid(object applicationGuid);

        void ClearDownloadContext(object objectGuid);

        ISignature[] FindSignaturesByName(int projectHandle, Guid objectGuid, string stPOUName);

        object CreateLanguageModelBuilder();

        IVariable2[] GetAllVariables(ISignature2 sign);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);

        object FindSignaturesByName(int nProjectHandle, Guid empty, Guid callingObjectGuid, string stName);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode arg2);

        object CreateTypifier(Guid applicationGuid, int arg1, bool arg2, bool arg3);

        IVarRef GetVarReference(Guid applicationGuid, string stData);

        void GetDownloadIds(Guid applicationGuid, out Guid guidIdAfter, out Guid guidIdBefore);

        IVarRef GetVarReference(string stRef);

        ISignature2[] GetAllMethods(ISignature6 signature, object applicationGuid);

        IVariable2[] GetAllVariables(ISignature2 arg0, Guid guidApplication);

        ISignature2 GetBaseSignature(ISignature2 signBase);

        ISignature2 GetBaseSignature(ISignature2 signCurrent, object applicationGuid);

        void PutLanguageModel(ETCGlobalVariable arg0, bool arg1);
        object ConvertRaw(byte[] arg0, PELTELOR.ElreVia.Core.LanguageModel.ICompiledType tgt, System.Guid empty, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder value);
    }
}
