// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class NWLLanguageModelBuilder
    {
        public NWLLanguageModelBuilder(PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelBuilder5 builder5)
        {
        }
        public PELTELOR.ElreVia.NWLObject.INWLItem CurrentItem { get; set; }
    }
}
