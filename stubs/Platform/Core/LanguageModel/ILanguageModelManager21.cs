// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager21
    {
        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] LibraryContexts { get; }

        event System.Func<object, object, bool> SignatureDeleted;

        event PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler SignatureChanged;

        event PELTELOR.ElreVia.Core.LanguageModel.SignatureChangedEventHandler SignatureInserted;

        object TypeInfo { get; }

        int PendingLibrariesInLoadQueue { get; }

        event PELTELOR.ElreVia.Core.LanguageModel.CompileEventHandler BeforeCompile;

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();

        object CreateTypifier(System.Guid appGuid, int arg1);

        bool IsExcludedFromBuild(object projectHandle, object objectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] AllPrecompiledSignatures(bool arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid objectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string stName, bool arg1, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(System.Guid appGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IParser CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner scanner);

        bool IsHiddenVariable(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 arg0, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags editor);

        bool IsHiddenSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature sign, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags editor);

        PELTELOR.ElreVia.Core.LanguageModel.IExprement FindExpressionAtSourcePosition(object position, object expression, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext precom);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext[] AllPreCompileContexts(bool arg0, bool arg1);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature FindSignature(System.Guid objectGuid, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext context);

        void RemoveLanguageModelOfObject(object projectHandle, System.Guid guidCyclicFunction);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature6 GetSignatureForPrecompileID(int precompileId);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContextOfSignature(object sign);

        string GetApplicationNameByGuid(object applicationGuid);

        void ClearDownloadContext(object objectGuid);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature[] FindSignaturesByName(int projectHandle, System.Guid objectGuid, string stPOUName);

        object CreateLanguageModelBuilder();

        PELTELOR.ElreVia.Core.LanguageModel.IVariable2[] GetAllVariables(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 sign);

        void ProcessQueuedLibraryPreCompileContexts(bool arg0);

        object FindSignaturesByName(int nProjectHandle, System.Guid empty, System.Guid callingObjectGuid, string stName);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode arg2);

        object CreateTypifier(System.Guid applicationGuid, int arg1, bool arg2, bool arg3);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid applicationGuid, string stData);

        void GetDownloadIds(System.Guid applicationGuid, ref System.Guid guidIdAfter, ref System.Guid guidIdBefore);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(string stRef);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature2[] GetAllMethods(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 signature, object applicationGuid);

        PELTELOR.ElreVia.Core.LanguageModel.IVariable2[] GetAllVariables(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 arg0, System.Guid guidApplication);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature2 GetBaseSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 signBase);

        PELTELOR.ElreVia.Core.LanguageModel.ISignature2 GetBaseSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature2 signCurrent, object applicationGuid);

        void PutLanguageModel(PELTELOR.ElreVia.EthercatModularDevice.ETCGlobalVariable arg0, bool arg1);
    }
}
