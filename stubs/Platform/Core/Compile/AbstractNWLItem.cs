// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Compile
{
    public class AbstractNWLItem
    {
        public PELTELOR.ElreVia.LanguageModelUtilities.IAPEnvironment APEnvironment { get; set; }
    }
}
