using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// Checks the J1939 configuration before each compile: a device that transmits the same
    /// parameter group twice gets an error, which goes to the compiler as a precompile message.
    /// </summary>
    public class J1939Notification
    {
        public J1939Notification()
        {
            APEnvironment.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
                new J1939Singleton().LanguageModelProvider.UpdatePrecompileMessages(CheckDoublePGs(project.Handle));
        }

        /// <summary>
        /// The errors of the devices of the project that transmit one PGN in two enabled groups.
        /// </summary>
        public LList<IJ1939Error> CheckDoublePGs(int nProjectHandle)
        {
            var errors = new LList<IJ1939Error>();
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (mos == null || !typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    continue;
                var device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object;
                IConnector connector = device.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ModuleType == J1939Constants.DEVICE_TYPE);
                if (connector == null)
                    continue;
                var helper = new J1939PGConfigHelper(true);
                helper.LoadPGsFromConfig(connector);
                foreach (IGrouping<uint, ConfigParameterGroup> group in helper.PgList.Where(pg => pg.bEnabled).GroupBy(pg => pg.uiPGN))
                    if (group.Count() > 1)
                        errors.Add(new DoublePGError(nProjectHandle, guid, true, group.ToList()));
            }
            return errors;
        }
    }
}
