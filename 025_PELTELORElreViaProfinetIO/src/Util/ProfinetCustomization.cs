using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.ProfinetIO.Util
{
    /// <summary>
    /// The OEM customization of the PROFINET plug-in (section "ProfinetIO"): each switch is on
    /// unless the customization sets it off.
    /// </summary>
    internal static class ProfinetCustomization
    {
        private const string Section = "ProfinetIO";

        private static bool Get(string stKey)
        {
            IOEMCustomization oem = SystemInstances.Engine == null ? null : SystemInstances.Engine.OEMCustomization;
            if (oem == null || !oem.HasValue(Section, stKey))
                return true;
            return oem.GetBoolValue(Section, stKey);
        }

        internal static bool IsStructuredIOEnabled { get { return Get("StructuredIO"); } }

        internal static bool IsRuntimeServicesSupported { get { return Get("RuntimeServices"); } }

        internal static bool IsReadCmdEnabled { get { return Get("ReadCmd"); } }

        internal static bool IsWriteCmdEnabled { get { return Get("WriteCmd"); } }

        internal static bool IsSymbolicValuesVisible { get { return Get("SymbolicValues"); } }
    }
}
