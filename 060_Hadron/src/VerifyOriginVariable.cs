/*
 * Lazily yields the origin variables for the primary project by loading its device bindings of
 * three types and turning each binding whose relevant access name is non-empty into an origin
 * variable through CreateOriginVariable. Nothing is yielded when the project has no active
 * application. Because the method is an iterator, the project lookup and device loading run only
 * once enumeration begins.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Commands;
using Protocols.Verifiers;
using CodeBase.DeviceBinding;
using Hadron.Bindings;

[assembly: System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1507:UseNamesOfCommonBaseTypesInMemberName", Scope = "member", Target = "Hadron.VerifyOriginVariable.#GetOriginVariables()", MessageId = "Variables")]
namespace Hadron
{
    [TypeGuid("{F569622E-C082-4340-9384-0E26947E2424}")]
    [SystemInterface("Hadron.VerifyOriginVariable")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            IProject lProject = AP.PrimaryProject;

            // An empty Guid means no active application, so the sequence ends empty.
            if (lProject.ActiveApplication != Guid.Empty)
            {
                // The adapter is given exactly the three binding types the switch below handles.
                DeviceAdapter lAdapter = new DeviceAdapter (typeof(CpuEventsGroupingBinding), typeof (CpuEventsGroupingAlarmBinding), typeof(CpuEventsRoutingBinding));
                IEnumerable<IDeviceBinding> lEnumerableBindings = lAdapter.LoadDevices(lProject.Handle, false, true);
                foreach (var lBinding in lEnumerableBindings)
                {
                    // The pattern switch picks a case by runtime type; a binding of any other type
                    // yields nothing.
                    switch (lBinding)
                    {
                        case CpuEventsGroupingBinding lDeviceBinding:
                            if (!string.IsNullOrEmpty(lDeviceBinding.AccessName))
                            {
                                // Each binding type passes its own numeric constant and last
                                // argument to CreateOriginVariable.
                                yield return CreateOriginVariable(lDeviceBinding, lDeviceBinding.AccessName, 2147575042L, 1);
                            }
                            break;
                        case CpuEventsGroupingAlarmBinding lDeviceBinding:
                            if (!string.IsNullOrEmpty(lDeviceBinding.AlarmExcessiveDelayAccessName))
                            {
                                // Unlike the other two cases, this one passes null as the last
                                // argument.
                                yield return CreateOriginVariable(lDeviceBinding, lDeviceBinding.AlarmExcessiveDelayAccessName, 2147605040L, null);
                            }
                            break;
                        case CpuEventsRoutingBinding lDeviceBinding:
                            if (!string.IsNullOrEmpty(lDeviceBinding.OutputAccessName))
                            {
                                yield return CreateOriginVariable(lDeviceBinding, lDeviceBinding.OutputAccessName, 2147585044L, 2);
                            }
                            break;
                    }
                }
            }
        }
    }
}
