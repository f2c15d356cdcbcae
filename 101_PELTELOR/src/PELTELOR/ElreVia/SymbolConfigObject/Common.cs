using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>Shared helpers of the symbol configuration.</summary>
    static class Common
    {
        /// <summary>The plug-in's identity, the namespace of the name based guids of the generated code.</summary>
        internal static readonly Guid PLUGIN_GUID = new Guid("{04AD62F3-0A78-4A9F-B6DA-C4DB52C0AE42}");

        internal static readonly string PLUGIN_VERSION = typeof(Common).Assembly.GetName().Version.ToString();

        /// <summary>Debug output of the generation: set the environment variable ELREVIA_SYMBOLCONFIG_DEBUG to a folder.</summary>
        internal static readonly string DebugPath = Environment.GetEnvironmentVariable("ELREVIA_SYMBOLCONFIG_DEBUG");

        internal static bool DebugActive
        {
            get { return !string.IsNullOrEmpty(DebugPath); }
        }

        /// <summary>Follows the message guid pragma in the bodies of the generated code.</summary>
        internal static readonly string Generic_Compile_Error_Pragma = string.Empty;

        internal static string ActiveLMMVersionForDiagnosticsOnly
        {
            get { return APEnvironment.LanguageModelMgr.GetType().Assembly.GetName().Version.ToString(); }
        }

        internal static string ActiveProfileName
        {
            get { return string.Empty; }
        }

        internal static IConverterToIEC3 ConverterToIec
        {
            get { return (IConverterToIEC3)APEnvironment.LanguageModelMgr.GetConverterToIEC(false, false, DisplayMode.Decimal); }
        }

        internal static void AddSymbolConfigurationMessage(string message, Severity severity)
        {
            if (severity == Severity.Warning)
                APEnvironment.Engine.MessageService.Warning(message);
            else if (severity == Severity.Information || severity == Severity.Info)
                APEnvironment.Engine.MessageService.Information(message);
            else
                APEnvironment.Engine.MessageService.Error(message);
        }

        /// <summary>The symbol configuration below the application in the primary project, or null.</summary>
        internal static IMetaObjectStub GetChildSymbolConfigIf(Guid guidApplication)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || !APEnvironment.ObjectMgr.ExistsObject(project.Handle, guidApplication))
                return null;
            IMetaObjectStub application = APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guidApplication);
            return application.SubObjectGuids
                .Select(guid => APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, guid))
                .FirstOrDefault(stub => stub != null && typeof(SymbolConfigObject).IsAssignableFrom(stub.ObjectType));
        }

        internal static SymbolConfigObject GetSymbolConfigObjectForApplication(Guid guidApplication)
        {
            IMetaObjectStub stub = GetChildSymbolConfigIf(guidApplication);
            if (stub == null)
                return null;
            return APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as SymbolConfigObject;
        }

        /// <summary>
        /// A part of a namespace is an IEC identifier: a letter or '_' first, then letters, digits
        /// and single underscores; two underscores in a row only in system names.
        /// </summary>
        internal static bool IsValidNamespaceIdentifier(string identifier, bool isSystemName)
        {
            if (string.IsNullOrEmpty(identifier))
                return false;
            if (char.IsDigit(identifier[0]))
                return false;
            if (!identifier.All(c => c == '_' || (c < 128 && char.IsLetterOrDigit(c))))
                return false;
            return isSystemName || !identifier.Contains("__");
        }

        /// <summary>The IEC literal of a value, as the generated code writes it.</summary>
        internal static string IecStringForLiteralValue(ILiteralValue value)
        {
            switch (value.KindOf)
            {
                case KindOfLiteral.Bool:
                    return value.Bool ? "TRUE" : "FALSE";
                case KindOfLiteral.Float:
                    return value.Float.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                case KindOfLiteral.String:
                    return "'" + value.String + "'";
                default:
                    return StringForLiteralValue(value);
            }
        }

        /// <summary>The plain text of a value, as the exported XML writes it.</summary>
        internal static string StringForLiteralValue(ILiteralValue value)
        {
            switch (value.KindOf)
            {
                case KindOfLiteral.Bool:
                    return value.Bool ? "true" : "false";
                case KindOfLiteral.Float:
                    return value.Float.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
                case KindOfLiteral.String:
                    return value.String;
                case KindOfLiteral.Unsigned:
                    return value.UnsignedLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
                default:
                    return value.SignedLong.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
