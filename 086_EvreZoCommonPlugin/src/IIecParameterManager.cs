namespace EvreZo.Common.Plugin
{
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    using System;

    //-------------------------------------------------------------------------
    public interface IIecParameterManager
    {
        //---------------------------------------------------------------------
        void CreateIecParameters(int nProjectHandle, IStructuredView structuredView, IDeviceObject parentDevice, Guid folderObjectGuid);
    }
}
