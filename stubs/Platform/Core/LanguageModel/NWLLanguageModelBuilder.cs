// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.NWLObject;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class NWLLanguageModelBuilder
    {
        public NWLLanguageModelBuilder(ILanguageModelBuilder5 builder5)
        {
        }
        public INWLItem CurrentItem { get; set; }
    }
}
