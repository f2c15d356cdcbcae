// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager22 : PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21
    {
        event System.EventHandler AfterClearAll;

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext> LibraryContexts { get; }

        PELTELOR.ElreVia.Core.ITypeInfo TypeInfo { get; }

        object ConvertRaw(byte[] btData, PELTELOR.ElreVia.Core.LanguageModel.IType type, System.Guid gdApplication, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder byteOrder);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, PELTELOR.ElreVia.Core.LanguageModel.DisplayMode sourceCode);

        PELTELOR.ElreVia.Core.LanguageModel.IParser CreateParser(PELTELOR.ElreVia.Core.LanguageModel.IScanner lScanner);

        PELTELOR.ElreVia.Core.LanguageModel.IScanner CreateScanner(string stType, bool arg1, bool arg2, bool arg3, bool arg4);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContext(System.Guid gdApplication);

        bool IsHiddenVariable(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 sig6, PELTELOR.ElreVia.Core.LanguageModel.IVariable var, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags flags);

        bool IsHiddenSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 sig6, PELTELOR.ElreVia.Core.LanguageModel.GUIHidingFlags flags);

        byte[] ConvertToRaw(object vValue, PELTELOR.ElreVia.Core.LanguageModel.IType value, System.Guid gdApplication, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder byteOrder);

        PELTELOR.ElreVia.Core.LanguageModel.IConverterFromIEC GetConverterFromIEC();

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetReferenceContextIfAvailable(System.Guid gdApplication);

        void FindSignature(object objectGuid, out PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext currentContext);

        void PutLanguageModel(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider arg0, bool arg1, bool arg2);

        PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext GetPrecompileContextOfSignature(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 pouSignature);

        object GetSignatureForPrecompileID(int id);

        bool CanConvertRaw(object rawValue, object baseType, System.Guid appGuid, PELTELOR.ElreVia.Core.LanguageModel.ByteOrder order);

        PELTELOR.ElreVia.Core.LanguageModel.IVarRef GetVarReference(System.Guid appGuid, object variableName);

        PELTELOR.ElreVia.Core.LanguageModel.ICompileContext GetCompileContext(System.Guid appGuid);
    }
}
