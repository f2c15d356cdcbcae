// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstance
    {
        string InstanceName { get; }

        string ModulePath { get; }

        IEnumerable<ISlotInstance> Slots { get; }

        Guid InstanceGuid { get; }

        ICollection<IIoMapping> IoMapping { get; }

        ICollection<IParamValue> ParameterValues { get; }

        ICollection<IModuleInstRef> InstReferences { get; }

        IModuleInstance Parent { get; }

        IModuleInstanceToplevelInfo ToplevelInfo { get; }

        IInstanceData GetInstanceData(string stExtensionPrefix, string stDataId);

        IEnumerable<IInstanceData> EnumInstanceData();
    }
}
