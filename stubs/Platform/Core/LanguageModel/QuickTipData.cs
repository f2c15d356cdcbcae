// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class QuickTipData
    {
        public QuickTipData()
        {
        }
        public void AddParameterLine(QuickTipParameterLine qtpl)
        {
            throw new NotImplementedException();
        }

        public void AddHeaderLine(QuickTipHeaderLine commentLine)
        {
            throw new NotImplementedException();
        }
    }
}
