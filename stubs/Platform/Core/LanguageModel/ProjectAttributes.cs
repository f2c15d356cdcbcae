// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ProjectAttributes
    {
        public static Guid ProvidesLanguageModel { get; set; }

        public static Guid CompiledLibrary { get; set; }

        public static Guid Primary { get; set; }

        public static Guid ReadOnly { get; set; }
    }
}
