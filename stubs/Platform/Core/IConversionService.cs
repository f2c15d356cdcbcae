// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService
    {
        object Options { get; }

        string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies);

        void Execute(Guid newApplication, string pROGRAM_NAME, ConversionConfiguration configuration, string stSourcePath, ref List<object> convertMessages, ref string stGeneratedFileName);
    }
}
