// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class Resource1
    {
        public static string NoTaskConfigObjectFactoryFoundInTheCurrentInstallation { get; set; }

        public static string ParentObjectDoesNotAcceptTaskConfigObject { get; set; }

        public static string ProjectDiffServiceNotPresent { get; set; }
    }
}
