// Plain stand-in for the platform's IEC code converter plug-in: it converts no IEC code. A
// conversion to C# gives the profile's content assembly "VisualElements.dll" in the configuration's
// temporary folder: a class AssemblyAccess that names the converted element types over the
// stand-in of the generated code (VisuGenerated/GeneratedVisualization.cs), compiled with the C#
// compiler of the machine; a conversion to Java gives no file. It reports no messages, publishes no
// functions, and hands out the element interface it is asked for with the minimal interface
// version ("0.0").
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisuGenerated;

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
            if (configuration.Language != TargetLanguage.CSharp)
                return;
            string stTypes = string.Join(", ", configuration.VisualElements.Select(e => "\"" + e.TypeName.ToString().Replace("\"", "") + "\""));
            string stSource = "namespace PELTELOR.ElreVia.VisuGenerated\n{\n    public class AssemblyAccess : GeneratedAssemblyAccess\n    {\n" +
                "        public AssemblyAccess() : base(" + stTypes + ") { }\n    }\n}\n";
            Directory.CreateDirectory(configuration.TempFolder);
            var parameters = new CompilerParameters(new[] { "System.dll", typeof(GeneratedAssemblyAccess).Assembly.Location }, Path.Combine(configuration.TempFolder, "VisualElements.dll"));
            using (var compiler = new Microsoft.CSharp.CSharpCodeProvider())
            {
                CompilerResults results = compiler.CompileAssemblyFromSource(parameters, stSource);
                if (results.Errors.HasErrors)
                    throw new InvalidOperationException(string.Join("\n", results.Errors.Cast<CompilerError>().Select(e => e.ErrorText)));
            }
            stGeneratedFileName = parameters.OutputAssembly;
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
