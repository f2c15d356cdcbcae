namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using PELTELOR.ElreVia.Core.Messages;
    using CodeBase.DeviceBinding;
    using PELTELOR.ElreVia.DeviceObject;
    using static PELTELOR.ElreVia.Core.SystemInstances;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark the <see cref="SntpEthernetInterfaceVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class SntpEthernetInterfaceVerifierAttribute : Attribute, IDeviceVerifier, IPositionable
    {
        /// <summary>
        /// Gets the full message.
        /// </summary>
        /// <value>
        /// The full message.
        /// </value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        /// <value>
        /// The short message.
        /// </value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is denied save.
        /// </summary>
        /// <value>
        /// True if this instance is denied save otherwise false.
        /// </value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets the position in editor.
        /// </summary>
        /// <value>
        /// The position in editor.
        /// </value>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the position offset.
        /// </summary>
        /// <value>
        /// The position offset.
        /// </value>
        public short PositionOffset { get; private set; }

        /// <summary>
        /// Performs validation for a class which to mark a <see cref="SntpEthernetInterfaceVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // A binding that is not a CpuBinding throws a NullReferenceException here.
            CpuBinding cpuBinding = deviceBinding as CpuBinding;

            if (cpuBinding.EnableSntp || cpuBinding.EnablePtp)
            {
                var projectHandle = cpuBinding.MetaObject.ProjectHandle;
                // This query is deferred, so it runs again for each Contains call below.
                var availableInterfaceIds =
                    from objectGuid in cpuBinding.MetaObject.SubObjectGuids
                    let mos = ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)
                    where Regex.IsMatch(mos.Name, "NET [1-9]")
                    let connector = ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object as IExplicitConnector
                    where connector != null
                    let enableInterfaceParam = connector.HostParameterSet.GetParameter(16)
                    let enableInterface = enableInterfaceParam != null ? bool.Parse(enableInterfaceParam.Value) : true
                    where enableInterface
                    select int.Parse(mos.Name.Last().ToString());

                // This is checked only when SNTP is enabled.
                if (cpuBinding.EnableSntp && !availableInterfaceIds.Contains(cpuBinding.SntpEthernetInterface))
                {
                    string selectedEthernetInterface = string.Format(CultureInfo.InvariantCulture, "NET {0}", cpuBinding.SntpEthernetInterface);
                    var rated = string.Format(CultureInfo.InvariantCulture, Strings.SntpEthernetInterfaceVerifier_Message, selectedEthernetInterface);
                    this.FullMessage = rated;
                    this.ShortMessage = rated;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    // The position and offset are fixed editor locations for the SNTP interface
                    // field; the PTP check uses its own pair below.
                    this.Position = 0x80000501L;
                    this.PositionOffset = 3;
                    return false;
                }

                // The PTP interface is checked only when PTP is enabled, and only when the
                // SNTP check has passed.
                if (cpuBinding.EnablePtp && !availableInterfaceIds.Contains(cpuBinding.PtpEthernetInterface))
                {
                    string selectedEthernetInterface = string.Format(CultureInfo.InvariantCulture, "NET {0}", cpuBinding.PtpEthernetInterface);
                    var rated = string.Format(CultureInfo.InvariantCulture, Strings.SntpEthernetInterfaceVerifier_Message, selectedEthernetInterface);
                    this.FullMessage = rated;
                    this.ShortMessage = rated;
                    this.Severity = Severity.Error;
                    this.IsDeniedSave = false;
                    this.Position = 0x80000507L;
                    this.PositionOffset = 2;
                    return false;
                }
            }
           
            return true;
        }
    }
}
