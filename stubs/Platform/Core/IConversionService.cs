// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
    public interface IConversionService
    {
        object Options { get; }

        string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies);

        void Execute(Guid newApplication, string stProgramName, ConversionConfiguration configuration, string stSourcePath, ref List<PELTELOR.ElreVia.Core.Messages.IConverterMessage> convertMessages, ref string stGeneratedFileName);
    }
}
