/*
 * Adapts TypeUnifier to precompiled IType values. Sizes come from the precompile context given at
 * construction. Array type strings come from a precompile scope created for the context
 * signature's object.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    internal sealed class PrecompiledTypeUnifier : TypeUnifier<IType>
    {
        private readonly IPreCompileContext13 _pcc;

        public PrecompiledTypeUnifier(IPreCompileContext13 pcc)
        {
            _pcc = pcc;
        }

        internal override int GetSize(IType type, ISignature contextSignature)
        {
            return _pcc.CalculateTypeSize(contextSignature, type);
        }

        internal override string GetArrayType(IType type, ISignature contextSignature)
        {
            // The scope comes from the signature's own precompile context via the language model
            // manager, not from the _pcc field.
            var precompiledTypeScope = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(contextSignature).CreatePrecompileScope(contextSignature.ObjectGuid);
            return SymbolConfigObject.GetArrayTypePrecompile((IArrayType)type, precompiledTypeScope);
        }
    }
}
