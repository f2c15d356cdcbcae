// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ProjectAttributes
    {
        public static System.Guid ProvidesLanguageModel { get; set; }

        public static System.Guid CompiledLibrary { get; set; }

        public static System.Guid Primary { get; set; }

        public static System.Guid ReadOnly { get; set; }
    }
}
