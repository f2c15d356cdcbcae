// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.Storage
{
    public class AddLanguageModelEventArgs2
    {
        public IStructuredLanguageModelList StructuredLanguageModelList { get; set; }

        public object LanguageModelBuilder { get; set; }
    }
}
