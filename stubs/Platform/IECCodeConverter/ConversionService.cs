// Plain stand-in for the platform's IEC code converter plug-in: it generates no code; it reports no
// messages and no generated file (the file name stays as it is given), publishes no functions, and
// hands out the element interface it is asked for with the minimal interface version ("0.0").
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [TypeGuid("{104FBF72-2F99-4edd-BEFA-67BC3C3E5915}")]
    public class ConversionService : IConversionService4
    {
        public object Options
        {
            get { return null; }
        }

        public string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies)
        {
            return new string[0];
        }

        public string[] DeterminePublishedFunctions(string[] stInterfaceAssemblies, Guid gdAppl)
        {
            return DeterminePublishedFunctions(stInterfaceAssemblies);
        }

        public void Execute(Guid newApplication, string stProgramName, ConversionConfiguration configuration, string stSourcePath, ref List<IConverterMessage> convertMessages, ref string stGeneratedFileName)
        {
            if (convertMessages == null)
                convertMessages = new List<IConverterMessage>();
        }

        public void Execute(Guid newApplication, string stProgramName, ConversionConfiguration configuration, string stSourcePath, ref List<IConverterMessage> convertMessages, ref string stGeneratedFileName, string stProfilePathToLink, string stExtension, IVisualElementInterface visualElementInterface)
        {
            Execute(newApplication, stProgramName, configuration, stSourcePath, ref convertMessages, ref stGeneratedFileName);
        }

        public IVisualElementInterface CreateElementInterface(bool bGenerate)
        {
            return new ElementInterface();
        }

        public string CreateVisualElementInterface(string stVisuElemBaseLibrary, string stPrevVisuElemBaseLibrary, ConversionConfiguration config, ConversionConfiguration config2,
            ref List<string> declarations, ref List<string> implementations, bool bOnlyComment)
        {
            return string.Empty;
        }

        class ElementInterface : IVisualElementInterface
        {
            public string InterfaceVersion
            {
                get { return "0.0"; }
            }
        }
    }
}
