// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElem.Editor.Execution
{
    public class ExtensionHelper
    {
        public static string GetCompleteExtensionName(string stCompany, string stExtension, string stVersion)
        {
            throw new NotImplementedException();
        }
    }
}
