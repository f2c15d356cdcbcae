// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public class GlobalOptionsHelper
    {
        public static object SUB_KEY { get; set; }

        public static IConverterToIEC GetCurrentConverterToIEC()
        {
            throw new NotImplementedException();
        }
    }
}
