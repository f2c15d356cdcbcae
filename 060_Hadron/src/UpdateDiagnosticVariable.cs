/*
 * Publishes one global diagnostic variable per device in the primary project whose binding type
 * implements IDeviceDiagnostic, and keeps each device's stored variable name in step with it.
 * CreateDeviceAdapter scans this assembly once for such binding types and builds a fresh adapter
 * on each call. GetSystemVariables and IsUpdateDiagnosticVariable both use that adapter to load
 * devices.
 */
namespace Hadron
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.VarDeclObject;
    using CodeBase;
    using CodeBase.DeviceBinding;
    using CodeBase.Gvl;
    using global::Protocols.Diagnostic;

    [TypeGuid("{5692EA62-1BE3-4D1F-85E7-534E8FA93A84}")]
    [SystemInterface("Hadron.UpdateDiagnosticVariable")]
    public class UpdateDiagnosticVariable : BaseUpdateDiagnosticVariable
    {
        // Collection of binding types to use.
        private Type[] _deviceBindingTypes;

        /// <inheritdoc />
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        public override IEnumerable<IVarDeclaration> GetSystemVariables()
        {
            // GetSystemVariables is an iterator, so devices are loaded, and any renamed device is
            // saved, only as the caller enumerates the result.
            var adapter = CreateDeviceAdapter();

            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            var projectHandle = primaryProject.Handle;
            var devices = adapter.LoadDevices(projectHandle, false, true);
            var applicationGuid = primaryProject.ActiveApplication;

            foreach (var device in devices)
            {
                var diagnostic = device as IDeviceDiagnostic;

                if (diagnostic != null)
                {
                    // The active application is checked again for each device; when it does not
                    // exist, that device yields nothing and is not updated.
                    if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, applicationGuid))
                    {
                        // The list name depends on the separate-diagnostics flag; a device named
                        // Cpu gives "System_Diagnostics.DG_Cpu" or "Diagnostics.DG_Cpu".
                        var applicationName = StoreDiagnosticVariableInstance.IsSeparateDiagnosticVariables ? "System_Diagnostics" : "Diagnostics";
                        var diagnosticName = $"DG_{device.MetaObject.Name}";
                        var diagnosticVariable = $"{applicationName}.{diagnosticName}";

                        var typeVariableAsString = adapter.GetCustomTag(device, "DiagnosticVarType");

                        // The device is saved only when its stored name differs by ordinal
                        // comparison, so unchanged devices are not rewritten.
                        if (!diagnostic.DiagnosticVariable.Equals(diagnosticVariable, StringComparison.Ordinal))
                        {
                            diagnostic.DiagnosticVariable = diagnosticVariable;
                            adapter.SaveDevice(device);
                        }

                        // The declared name equals diagnosticVariable, and its type is the
                        // device's DiagnosticVarType tag.
                        yield return new GvlVarDeclaration(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", applicationName, diagnosticName), typeVariableAsString);
                    }
                }
            }
        }

        /// <inheritdoc />
        public override bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
        {
            var adapter = CreateDeviceAdapter();

            var devices = adapter.LoadDevices(projectHandle, objectGuid, false);

            // True when at least one device of the bound types is loaded for the given object.
            return devices.Any();
        }

        /// <summary>
        /// Creates the device adapter.
        /// </summary>
        /// <returns>The device adapter.</returns>
        private DeviceAdapter CreateDeviceAdapter()
        {
            // The matching types are computed on the first call and cached in the field; later
            // calls reuse them but still get a new adapter.
            if (this._deviceBindingTypes == null)
            {
                // Get types from interfaces to be search.
                var diagnosticsInterfaceType = typeof(IDeviceDiagnostic);

                var types = from deviceBindingType in DeviceBindingScan.GetTypesFromAssembly(GetType().Assembly)
                            where diagnosticsInterfaceType.IsAssignableFrom(deviceBindingType)
                            select deviceBindingType;

                this._deviceBindingTypes = types.ToArray();
            }

            var adapter = new DeviceAdapter();
            adapter.AddDeviceBindType(this._deviceBindingTypes);

            return adapter;
        }
    }
}
