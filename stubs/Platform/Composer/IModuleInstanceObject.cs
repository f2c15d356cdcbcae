// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    public interface IModuleInstanceObject : IModuleInstance, IOrderedSubObjects, IModuleConnection
    {
        IModule MetaData { get; }

        IMetaObject MetaObject { get; }

        Guid InstanceGuid { get; }

        string InstanceName { get; }

        IModuleInstanceToplevelInfoW ToplevelInfoW { get; }

        IModuleInstanceToplevelInfo ToplevelInfo { get; }

        ICollection<IParamValue> ParameterValues { get; }

        ICollection<IIoMapping> IoMapping { get; }

        string ModulePath { get; }

        ICollection<IModuleInstRef> InstReferences { get; }

        IModuleInstance Parent { get; }

        IModuleSlotObject ParentSlotObject { get; }

        IEnumerable<ISlotInstance> Slots { get; }

        void SetParamValue(IParamValue dflParamVal);

        void MapIo(IIoMapping ioMapping);

        IInstanceData GetInstanceData(string stExtensionPrefix, string stDataId);

        IEnumerable<IInstanceData> EnumInstanceData();

        void SetReferencedInstances(IModuleInstRef instRef);

        void RemoveReferencedInstances(string stId);

        Guid GetChildAt(int iSlotIdx);

        void AssertIsToModify();

        void RemoveIoMapping(string declId);

        void RemoveParamValue(string stParamId);


        int GetChildIndex(Guid gdSlot);

        void SetModulePath(string stModulePathNew);

        void CreateToplevelInfo();

        void RemoveToplevelInfo();
    }
}
