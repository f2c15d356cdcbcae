// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class StringCustomProperty
    {
        public StringCustomProperty(uint nAME_ID, object name, object signalNameDescription, object generalCategory, string sName)
        {
        }
        public bool IsReadOnly { get; set; }

        public bool MultLineEditor { get; set; }

        public void SetDropDownStyle(string[] arg0, bool arg1)
        {
            throw new NotImplementedException();
        }
    }
}
