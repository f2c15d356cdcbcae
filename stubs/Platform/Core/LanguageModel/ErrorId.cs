// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ErrorId
    {
        public static object GeneralExceptionError { get; set; }

        public static object NoVisuElement { get; set; }

        public static object InvalidChildElementsListAttribute { get; set; }
    }
}
