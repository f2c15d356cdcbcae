using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Import;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Keeps the I/O mappings of the submodule channels of an IO 2.0 device across a device
    /// update: they are read before the update and put on the channels of the same submodule and
    /// index afterwards.
    /// </summary>
    internal class UpdateProfinetIO
    {
        /// <summary>The submodules of each module connector of the device being updated, by connector id.</summary>
        private Dictionary<int, List<Submodule>> _submodules;
        private Guid _device = Guid.Empty;

        internal void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            _submodules = null;
            _device = e.ObjectGuid;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            IDeviceObject device = meta == null ? null : meta.Object as IDeviceObject;
            if (device == null)
                return;
            _submodules = new Dictionary<int, List<Submodule>>();
            foreach (IConnector con in device.Connectors)
            {
                if (con.ConnectorRole == ConnectorRole.Child && ConfigManager.CheckPNIO2Config(con))
                    _submodules[con.ConnectorId] = new SubModuleData2().ReadSubmodules(con);
            }
        }

        internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            if (_submodules == null || e.ObjectGuid != _device)
                return;
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(e.ProjectHandle, e.ObjectGuid);
            try
            {
                IDeviceObject device = meta.Object as IDeviceObject;
                foreach (IConnector con in device.Connectors)
                {
                    List<Submodule> submodules;
                    if (_submodules.TryGetValue(con.ConnectorId, out submodules))
                        new SubModuleData2().CreateIOMappings(con, submodules, true);
                }
            }
            finally
            {
                SystemInstances.ObjectMgr.SetObject(meta, true, null);
                _submodules = null;
            }
        }

        /// <summary>
        /// Puts the mappings of the submodule's input and output channels on the channels of
        /// submodule <paramref name="smNr"/> of the module connector that have the same index.
        /// </summary>
        internal static void UpdateIOMapping(IConnector moduleCon, int smNr, Submodule submodule)
        {
            for (int i = 0; i < submodule.inputInfos.Count; i++)
                Apply(moduleCon.HostParameterSet.GetParameter(ParamIDFactory.CreateInputID(smNr, i)), submodule.inputInfos[i]);
            for (int i = 0; i < submodule.outputInfos.Count; i++)
                Apply(moduleCon.HostParameterSet.GetParameter(ParamIDFactory.CreateOutputID(smNr, i)), submodule.outputInfos[i]);
        }

        private static void Apply(IDataElement element, ChannelInfo info)
        {
            if (element == null || info.mapping == null)
                return;
            IOParameterMapping mapping = new IOParameterMapping();
            mapping.mapping = info.mapping;
            SubModuleData2.ApplyIOMapping(element, mapping);
            if (element.HasSubElements)
            {
                int index = 0;
                foreach (IDataElement sub in element.SubElements)
                {
                    if (index < info.subChannels.Count)
                        Apply(sub, info.subChannels[index]);
                    index++;
                }
            }
        }
    }
}
