/*
 * Lazily reports the origin variables referenced by the outstation mapping bindings of the primary
 * project for the base origin-variable verifier. Each mapping binding yields up to two entries,
 * one for its access name and one for its quality access name.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using CodeBase.DeviceBinding;
using Protocols.Verifiers;
using Dnp3.Client.Bindings;
using PELTELOR.ElreVia.Core.Components;

namespace Dnp3.Client
{
    [SystemInterface("Dnp3.Client.VerifyOriginVariable")]
    [TypeGuid("{9D020552-B6C6-4cd7-A62F-A5B6E7774474}")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            var devAdapter = new DeviceAdapter();
            devAdapter.AddDeviceBindType(typeof(OutstationMappingBinding));
            devAdapter.AddDeviceBindType(typeof(OutstationCustomRequestBinding));

            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            // With an empty active application guid, the iterator ends without yielding anything.
            if (primaryProject.ActiveApplication != Guid.Empty)
            {
                var projectHandle = primaryProject.Handle;

                var devicesBindings = devAdapter.LoadDevices(projectHandle, false, true);

                foreach (var bind in devicesBindings)
                {
                    var mappingBinding = bind as OutstationMappingBinding;
                    if (mappingBinding != null)
                    {
                        // Null or empty names are skipped. The last argument tells the entries
                        // apart: 0 for the access name and 1 for the quality access name.
                        if (!string.IsNullOrEmpty(mappingBinding.AccessName))
                        {
                            yield return CreateOriginVariable(mappingBinding, mappingBinding.AccessName,
                                10002, 0);
                        }

                        if (!string.IsNullOrEmpty(mappingBinding.QualityAccessName))
                        {
                            yield return CreateOriginVariable(mappingBinding, mappingBinding.QualityAccessName,
                                10002, 1);
                        }
                    }
                }
            }
        }
    }
}
