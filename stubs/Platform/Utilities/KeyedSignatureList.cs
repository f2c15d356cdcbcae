// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class KeyedSignatureList
    {
        public KeyedSignatureList()
        {
        }
        public bool TryGetValue(PELTELOR.ElreVia.Core.LanguageModel.ISignature6 compilerSignature, out object topLevel)
        {
            throw new System.NotImplementedException();
        }

        public void Add(object topLevelSignature)
        {
            throw new System.NotImplementedException();
        }
    }
}
