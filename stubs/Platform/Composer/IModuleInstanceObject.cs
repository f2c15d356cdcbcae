// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstanceObject : PELTELOR.ElreVia.Composer.IModuleInstance, PELTELOR.ElreVia.Core.Objects.IObject, PELTELOR.ElreVia.Core.IModuleConnection
    {
        PELTELOR.ElreVia.Composer.IModule MetaData { get; }

        PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; }

        System.Guid InstanceGuid { get; }

        string InstanceName { get; }

        PELTELOR.ElreVia.Core.Objects.IModuleInstanceToplevelInfoW ToplevelInfoW { get; }

        PELTELOR.ElreVia.Core.IModuleInstanceToplevelInfo ToplevelInfo { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IParamValue> ParameterValues { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Composer.IIoMapping> IoMapping { get; }

        string ModulePath { get; }

        System.Collections.Generic.ICollection<PELTELOR.ElreVia.Utilities.IModuleInstRef> InstReferences { get; }

        PELTELOR.ElreVia.Composer.IModuleInstance Parent { get; }

        PELTELOR.ElreVia.Composer.IModuleSlotObject ParentSlotObject { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Utilities.ISlotInstance> Slots { get; }

        void SetParamValue(PELTELOR.ElreVia.Utilities.IParamValue dflParamVal);

        void MapIo(PELTELOR.ElreVia.Composer.IIoMapping ioMapping);

        PELTELOR.ElreVia.Core.Objects.IInstanceData GetInstanceData(string stExtensionPrefix, string stDataId);

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.Objects.IInstanceData> EnumInstanceData();

        void SetReferencedInstances(PELTELOR.ElreVia.Utilities.IModuleInstRef arg0);

        void RemoveReferencedInstances(string stId);

        System.Guid GetChildAt(int iSlotIdx);

        void AssertIsToModify();

        void RemoveIoMapping(string declId);

        void RemoveParamValue(string stParamId);

        object GetStub();

        int GetChildIndex(System.Guid gdSlot);
    }
}
