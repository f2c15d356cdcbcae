// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class FBInitArgumentsFormatter
    {
        public static string FormatString(ISignature sigFBInit)
        {
            throw new NotImplementedException();
        }
    }
}
