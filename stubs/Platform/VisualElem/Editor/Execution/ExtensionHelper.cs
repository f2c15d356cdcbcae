// Stand-in for the platform (declared from what its callers use): the complete name of a
// visualization extension, "Name, Version (Company)".
namespace PELTELOR.ElreVia.VisualElem.Editor.Execution
{
    public class ExtensionHelper
    {
        public static string GetCompleteExtensionName(string stCompany, string stExtension, string stVersion)
        {
            return stExtension + ", " + stVersion + " (" + stCompany + ")";
        }
    }
}
