// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class PropertySuggestion
    {
        public PropertySuggestion()
        {
        }
        public string AccessModifier { get; set; }

        public string ReturnType { get; set; }

        public object Name { get; set; }
    }
}
