// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstance
    {
        string InstanceName { get; }

        string ModulePath { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISlotInstance> Slots { get; }

        System.Guid InstanceGuid { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Composer.IIoMapping> IoMapping { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IParamValue> ParameterValues { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleInstRef> InstReferences { get; }

        PELTELOR.ElreVia.Composer.IModuleInstance Parent { get; }

        PELTELOR.ElreVia.Core.IModuleInstanceToplevelInfo ToplevelInfo { get; }

        PELTELOR.ElreVia.Core.Objects.IInstanceData GetInstanceData(string stExtensionPrefix, string stDataId);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IInstanceData> EnumInstanceData();
    }
}
