/*
 * Lists the origin variables of every CPU internal points binding in the primary project, at most
 * two per binding: one for the value access name and one for the quality access name. Nothing is
 * returned when the project has no active application.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using CodeBase.DeviceBinding;
using Protocols;
using Protocols.Verifiers;
using InternalPoints.Bindings;
using System.Collections.Generic;
using System.Linq;

namespace InternalPoints
{
    [TypeGuid("{2643be0a-0e1e-4201-bdaa-fd3b1e71851c}")]
    [SystemInterface("InternalPoints.VerifyOriginVariable")]
    public class VerifyOriginVariable : BaseVerifyOriginVariable
    {
        public override IEnumerable<OriginVariable> GetOriginVariables()
        {
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            // As this is an iterator, the check and the loading below run only when the caller
            // starts enumerating.
            if (project.ActiveApplication != System.Guid.Empty)
            {
                DeviceAdapter da = new DeviceAdapter(typeof(CpuInternalPointsBinding));

                IEnumerable<CpuInternalPointsBinding> iBindings = da.LoadDevices(project.Handle, false, true).OfType<CpuInternalPointsBinding>();
                foreach (CpuInternalPointsBinding binding in iBindings)
                {
                    if (!string.IsNullOrEmpty(binding.AccessName))
                    {
                        // Indexes 0 and 2 match the PositionId of VariableName and Quality; empty
                        // access names are skipped, so a binding yields zero, one or two entries.
                        yield return CreateOriginVariable(binding, binding.AccessName, 2147485042L, 0);
                    }

                    if (!string.IsNullOrEmpty(binding.QualityAccessName))
                    {
                        yield return CreateOriginVariable(binding, binding.QualityAccessName, 2147485042L, 2);
                    }
                }
            }
        }
    }
}
