// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SuffixType
    {
        public static object CallParameters { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType None { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType EnumMemberAttributes { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Itf { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Root { get; set; }

        public static object RootItf { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Branches { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Vars { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType PropertyInfo { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Attributes { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType EnumMembers { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Components { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType ComponentsPtr { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType SortedComponentsPtr { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.SuffixType Executables { get; set; }

        public static object CallMember { get; set; }

        public static System.Collections.Generic.IEnumerable<string> ALL_SUFFIX_STRINGS { get; set; }
    }
}
