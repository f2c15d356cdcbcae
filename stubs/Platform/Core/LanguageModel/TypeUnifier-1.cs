// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class TypeUnifier<T>
    {
        public virtual string GetArrayType(T type, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature) { throw new System.NotImplementedException(); }

        public virtual int GetSize(T type, PELTELOR.ElreVia.Core.LanguageModel.ISignature contextSignature) { throw new System.NotImplementedException(); }

        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
