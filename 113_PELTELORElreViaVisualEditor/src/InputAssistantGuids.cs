/*
 * Holds the fixed guids that name the input assistant service and the categories it offers, as
 * static readonly fields set up once when the class is first used. The class itself is internal,
 * so even its public fields can be reached only from inside the assembly.
 */
using System;

using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualEditor {
    /// <summary>
    /// Abstract with a protected constructor, so it cannot be instantiated and serves only to hold
    /// static values.
    /// </summary>
    internal abstract class InputAssistantGuids {
        protected InputAssistantGuids() {
        }

        /// <summary>
        /// Service and InputAssistantService are built from the same string and therefore compare
        /// equal.
        /// </summary>
        public static readonly Guid Service =  new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");

        // hier definiere ich nur die Typen, die man von VisualEditor.plugin aus auch wiederverwenden muss
        public static readonly Guid ProjectVisualizations =     new Guid("{B981DCD0-21EC-4768-9C1A-317F4AD7CD6C}");
        public static readonly Guid LibraryVisualizations =     new Guid("{0CA12F01-4BE6-4D03-92DA-A403EF548192}");
        public static readonly Guid InputAssistantService =     new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
        public static readonly Guid ProjectFrames =             new Guid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}");
        public static readonly Guid GlobalVariables =           new Guid("{418320AF-D2CF-42ce-816A-E045373C00D0}");
        public static readonly Guid GlobalConstants =           new Guid("{3359F3E6-1C46-4733-B1A9-8AF04AE519AA}");
        public static readonly Guid Enumerations =              new Guid("{4FB81240-7E9D-48bf-855A-3252941A17C3}");
        public static readonly Guid STKeywords =                new Guid("{2B278431-351C-4ccd-8596-A0B48666AC86}");
        public static readonly Guid STOperators =               new Guid("{6555E5C8-A066-4fd9-9047-DAFBEDF66445}");
		public static readonly Guid ProjectPrograms =           new Guid("{A57A9633-CF21-4522-93AE-38135E5D0A4E}");
		public static readonly Guid LibraryPrograms =           new Guid("{2259DED0-9EA5-49cc-AAF1-2E1E90E73FB9}");
        public static readonly Guid ProjectFunctions =          new Guid("{B188C3F3-652A-4e3e-A1E6-C1D04BE85538}");
        public static readonly Guid LibraryFunctions =          new Guid("{5820CC67-8C2D-40c1-B372-63984A64DE67}");
        public static readonly Guid ConversionOperators =       new Guid("{33985300-3002-4fee-BE84-C493919E3BAC}");
        /// <summary>
        /// Equal in value to ProjectFrames, so either field identifies the same category.
        /// </summary>
        public static readonly Guid AvailableProjectFrames =    new Guid("{B47A43DA-45E5-4321-ACF0-54F787AAAC83}");
        public static readonly Guid ScalarProjectVariables =    new Guid("{68401363-67D5-40F8-A314-7FCD519BC9CE}");
        public static readonly Guid ScalarLibraryVariables =    new Guid("{5FE32142-08E7-4AAF-9527-DB99283321FE}");

        /// <summary>
        /// These three are declared internal, unlike the fields above. That changes nothing outside
        /// the assembly, because the class is internal already.
        /// </summary>
        internal static readonly Guid CommonInputAssistantCategories =      new Guid("{B1C40643-6DCB-4CE6-9473-3FA8185F25F3}");
        internal static readonly Guid VariablesInputAssistantCategory =     new Guid("{F769CD81-01CE-4a23-B68F-9DA743F87FD5}");
        internal static readonly Guid StructuredTypesInputAssistantCategory = new Guid("{4AB2883E-BB1C-481b-99D3-6358597AE9CF}");
	}
}
