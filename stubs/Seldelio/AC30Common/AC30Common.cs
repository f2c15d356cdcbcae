// Stand-in for the drive maker's AC30 common library (the plug-in that serves IAC30Common under
// PluginGuids.SeldelioAC30Common): its drive engine (parameter sets, drive network, upload and
// download) is not in this repository. The plug-ins that take it at project load get it; each of
// its services says that it is missing.
using System;
using EvreZo.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Seldelio.AC30Common
{
    [TypeGuid("{9246c356-320a-4904-bb7c-82ea938b651a}")]
    public class AC30Common : IAC30Common
    {
        static NotSupportedException Missing()
        {
            return new NotSupportedException("The drive maker's AC30 common library is not installed.");
        }

        public IParameterSetProvider CreateParameterSetProvider(bool forceNew) { throw Missing(); }

        public IParameterSetProvider CreateParameterSetProvider(IDeviceEditorFrame deviceEditorFrame, IDeviceObject hostDeviceObject) { throw Missing(); }

        public IDataElementNode CreateDataElementNode(IParameter parameter, IDataElementNodeValidatorFactory dataElementNodeValidatorFactory, IParameterSetProvider parameterSetProvider) { throw Missing(); }

        public IValidityRuleManager CreateValidityRuleManager(IParameterSetProvider parameterSetProivder) { throw Missing(); }

        public IDriveNetwork CreateDriveNetwork(IOnlineManager onlineManager, IObjectManager objectManager, IMessageService messageService, IEngine engine, IParameterSetProvider parameterSetProvider) { throw Missing(); }

        public IDriveNetwork CreateUnCachedDriveNetwork(IOnlineManager onlineManager, IObjectManager objectManager, IMessageService messageService, IEngine engine, IParameterSetProvider parameterSetProvider) { throw Missing(); }

        public ISingletonBridgingClass GetSingletonBridgingClass() { throw Missing(); }

        public IUploadDownloadManager CreateUploadDownloadManager(IOnlineDevice2 onlineDevice, IMessageService messageService, IEngine engine, IParameterChangeManager parameterChangeManager, IParameterDefaultsManager parameterDefaultsManager) { throw Missing(); }

        public string GetEdsFile(IParameterSetProvider parameters, string fileName) { throw Missing(); }

        public EvreZo.Common.SoftParameters.ISoftParameterRepository GetSoftParameterRepository(IParameterSetProvider parameterSetProvider) { throw Missing(); }
    }
}
