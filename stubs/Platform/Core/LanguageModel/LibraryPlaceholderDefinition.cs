// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class LibraryPlaceholderDefinition
    {
        public string Resolution { get; set; }

        public object Placeholder { get; set; }
    }
}
