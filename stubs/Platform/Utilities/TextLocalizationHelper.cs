// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Utilities
{
    public class TextLocalizationHelper
    {
        public TextLocalizationHelper(string stInstallationLibrary)
        {
        }
        public object GetAllLanguageTexts(string strDescriptionTextId, out string defaultText)
        {
            throw new NotImplementedException();
        }
    }
}
