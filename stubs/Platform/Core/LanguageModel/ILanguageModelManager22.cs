// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager22 : ILanguageModelManager21
    {
        event EventHandler AfterClearAll;

        IEnumerable<IPreCompileContext> LibraryContexts { get; }

        ITypeInfo TypeInfo { get; }

        object ConvertRaw(byte[] btData, IType type, Guid gdApplication, ByteOrder byteOrder);

        IConverterToIEC GetConverterToIEC(bool arg0, bool arg1, DisplayMode sourceCode);

        IParser CreateParser(IScanner lScanner);

        IScanner CreateScanner(string stType, bool arg1, bool arg2, bool arg3, bool arg4);

        IPreCompileContext GetPrecompileContext(Guid gdApplication);

        bool IsHiddenVariable(ISignature6 sig6, IVariable var, GUIHidingFlags flags);

        bool IsHiddenSignature(ISignature6 sig6, GUIHidingFlags flags);

        byte[] ConvertToRaw(object vValue, IType value, Guid gdApplication, ByteOrder byteOrder);

        IConverterFromIEC GetConverterFromIEC();

        ICompileContext GetReferenceContextIfAvailable(Guid gdApplication);

        void FindSignature(object objectGuid, out IPreCompileContext currentContext);

        void PutLanguageModel(ILanguageModelProvider arg0, bool arg1, bool arg2);

        IPreCompileContext GetPrecompileContextOfSignature(ISignature6 pouSignature);

        object GetSignatureForPrecompileID(int id);

        bool CanConvertRaw(object rawValue, object baseType, Guid appGuid, ByteOrder order);

        IVarRef GetVarReference(Guid appGuid, object variableName);

        ICompileContext GetCompileContext(Guid appGuid);
    }
}
