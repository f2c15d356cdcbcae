namespace EvreZo.Common.Plugin
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;

    using System;

    //-------------------------------------------------------------------------
    public interface IIecParameterManager
    {
        //---------------------------------------------------------------------
        void CreateIecParameters(int nProjectHandle, IStructuredView structuredView, IDeviceObject parentDevice, Guid folderObjectGuid);
    }
}
