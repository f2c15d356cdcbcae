// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Components
{
    public class NWLSystemInterface
    {
        public static PELTELOR.ElreVia.Core.Messages.IMessageCategory s_formatCheckMessageCategory { get; set; }
        public static bool CompilerVersionChangeover { get; set; }

        public static bool AlreadySeen { get; set; }

        public static bool CriticalWarning { get; set; }

        public static PELTELOR.ElreVia.Core.Objects.IProjectVersions ProjectVersions { get; set; }
    }
}
