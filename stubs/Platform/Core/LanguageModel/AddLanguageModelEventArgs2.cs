// Stand-in for the platform (declared from what its callers use).

using PELTELOR.ElreVia.Core.Storage;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class AddLanguageModelEventArgs2 : AddLanguageModelEventArgs
    {
        public IStructuredLanguageModelList StructuredLanguageModelList { get; set; }

        public ILanguageModelBuilder LanguageModelBuilder { get; set; }
    }
}
