// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class MathParser
    {
        public MathParser()
        {
        }
        public IParameters Parameters { get; set; }

        public object Calculate(string stFormula)
        {
            throw new NotImplementedException();
        }
    }
}
