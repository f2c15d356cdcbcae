// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class QuickTipParameterLine
    {
        public QuickTipParameterLine()
        {
        }
        public void AddParameterCell(QuickTipParameterCell arg0)
        {
            throw new NotImplementedException();
        }
    }
}
