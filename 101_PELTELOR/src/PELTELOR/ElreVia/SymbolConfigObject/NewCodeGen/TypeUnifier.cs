using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// Gives the size and the array type name of a compiled type in the context of a signature,
    /// from the compile context a subclass is made for.
    /// </summary>
    internal abstract class TypeUnifier<T>
    {
        internal abstract int GetSize(T type, ISignature contextSignature);

        internal abstract string GetArrayType(T type, ISignature contextSignature);
    }
}
