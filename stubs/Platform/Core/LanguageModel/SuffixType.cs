// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class SuffixType
    {
        public static object CallParameters { get; set; }

        public static SuffixType None { get; set; }

        public static SuffixType EnumMemberAttributes { get; set; }

        public static SuffixType Itf { get; set; }

        public static SuffixType Root { get; set; }

        public static object RootItf { get; set; }

        public static SuffixType Branches { get; set; }

        public static SuffixType Vars { get; set; }

        public static SuffixType PropertyInfo { get; set; }

        public static SuffixType Attributes { get; set; }

        public static SuffixType EnumMembers { get; set; }

        public static SuffixType Components { get; set; }

        public static SuffixType ComponentsPtr { get; set; }

        public static SuffixType SortedComponentsPtr { get; set; }

        public static SuffixType Executables { get; set; }

        public static object CallMember { get; set; }

        public static IEnumerable<string> ALL_SUFFIX_STRINGS { get; set; }
    }
}
