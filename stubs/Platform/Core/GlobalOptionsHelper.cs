// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class GlobalOptionsHelper
    {
        public static object SUB_KEY { get; set; }

        public static PELTELOR.ElreVia.Core.LanguageModel.IConverterToIEC GetCurrentConverterToIEC()
        {
            throw new System.NotImplementedException();
        }
    }
}
