/*
 * Lists diagnostic system variables for this plugin's diagnostic device bindings and keeps each
 * binding's stored variable name matching its declaration. GetSystemVariables filters the scanned
 * binding types to IDeviceDiagnostic ones, loads them from the primary project, saves renamed
 * bindings and yields one declaration for each. IsUpdateDiagnosticVariable reports whether an
 * object holds any of the plugin's bindings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.VarDeclObject;
using CodeBase.DeviceBinding;
using CodeBase.Gvl;
using Protocols.Diagnostic;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client
{
    [SystemInterface("Dnp3.Client.UpdateDiagnosticVariable")]
    [TypeGuid("{901ed67b-3176-4b4b-b5f3-1a43b7434ad4}")]
    public class UpdateDiagnosticVariable : BaseUpdateDiagnosticVariable
    {
        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider")]
        public override IEnumerable<IVarDeclaration> GetSystemVariables()
        {
            var deviceAdapter = new DeviceAdapter();
            var deviceDiagnosticType = typeof(IDeviceDiagnostic);
            // Scan the assembly of this plugin to collect the required binding types.
            foreach (var bindingType in DeviceBindingScan.GetTypesFromAssembly(GetType().Assembly))
            {
                if (deviceDiagnosticType.IsAssignableFrom(bindingType))
                {
                    deviceAdapter.AddDeviceBindType(bindingType);
                }
            }

            // Use active application.
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            var projectHandle = project.Handle;

            // Find all device bindings.
            var deviceBindings = deviceAdapter.LoadDevices(projectHandle, false, true);
            foreach (var deviceBinding in deviceBindings)
            {
                // Skip non-diagnostic bindings.
                var deviceDiagnostic = deviceBinding as IDeviceDiagnostic;
                if (deviceDiagnostic is null)
                    continue;

                // Skip inactive application.
                var appGuid = project.ActiveApplication;
                // The active application is the same for every binding, so when its object is
                // missing, every binding is skipped and nothing is yielded.
                if (!SystemInstances.ObjectMgr.ExistsObject(projectHandle, appGuid))
                    continue;

                // Update diagnostic variable of binding.
                string variableFolder = StoreDiagnosticVariableInstance.IsSeparateDiagnosticVariables ? "System_Diagnostics" : "Diagnostics";
                // Example: a binding whose meta object is named Out1 gets DG_Out1, giving
                // Diagnostics.DG_Out1, or System_Diagnostics.DG_Out1 when separate diagnostic
                // variables are enabled.
                string variableGuid = string.Format("DG_{0}", deviceBinding.MetaObject.Name);
                var variableFullName = string.Format("{0}.{1}", variableFolder, variableGuid);

                // Update diagnostic variable.
                var diagnosticVarType = deviceAdapter.GetCustomTag(deviceBinding, "DiagnosticVarType");
                // The comparison is ordinal, and a binding is saved only when its name actually
                // changes.
                if (!deviceDiagnostic.DiagnosticVariable.Equals(variableFullName, StringComparison.Ordinal))
                {
                    deviceDiagnostic.DiagnosticVariable = variableFullName;
                    deviceAdapter.SaveDevice(deviceBinding, SaveMode.Object, null);
                }

                yield return new GvlVarDeclaration($"{variableFolder}.{variableGuid}", diagnosticVarType);
            }
        }

        public override bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
        {
            var deviceAdapter = new DeviceAdapter();
            var bindings = DeviceBindingScan.GetTypesFromAssembly(GetType().Assembly);
            // Unlike GetSystemVariables, this registers every scanned binding type, not only
            // diagnostic ones, and returns true if any binding exists for the object.
            deviceAdapter.AddDeviceBindType(bindings.ToArray());
            var devicesBindings = deviceAdapter.LoadDevices(projectHandle, objectGuid, false);
            return devicesBindings.Any();
        }
    }
}
