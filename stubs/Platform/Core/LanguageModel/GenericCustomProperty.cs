// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class GenericCustomProperty
    {
        public GenericCustomProperty(uint sPN_ID, object sPN, object sPNDescription, object generalCategory, object uiSPN, Type arg5)
        {
        }
        public bool IsReadOnly { get; set; }

        public void SetRange(int arg0, int maxValue)
        {
            throw new NotImplementedException();
        }
    }
}
