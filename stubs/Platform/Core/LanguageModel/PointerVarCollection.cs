// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class PointerVarCollection
    {
        public PointerVarCollection(PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IConverterContext converterContext, string arg2)
        {
        }
        public bool TryGetType(string parentNodeName, out string stType)
        {
            throw new System.NotImplementedException();
        }
    }
}
