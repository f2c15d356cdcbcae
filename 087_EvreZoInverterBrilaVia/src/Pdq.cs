// The start of the drive tool's wizard: its manager over the engine (with the drive maker's common
// library where it is installed), configured from the wizard configuration beside the assembly,
// and the wizard control that shows it.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EvreZo.Common;
using EvreZo.Inverter.BrilaVia.Model.Managers;
using EvreZo.Inverter.BrilaVia.View;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Inverter.BrilaVia
{
    public static class Pdq
    {
        /// <summary>The wizard configuration: its tasks with their pages, and the store.</summary>
        public const string ConfigurationFileName = "PdqWizard.xml";

        /// <summary>
        /// The wizard control. With showTaskPage it opens on the task page, else on the first
        /// page of the first task.
        /// </summary>
        public static object CreateWizardUC(bool showTaskPage)
        {
            WizardManager wizardManager = CreateWizardManager();
            if (!showTaskPage && wizardManager.Tasks.Count > 0)
            {
                wizardManager.SelectedTask = wizardManager.Tasks[0];
                wizardManager.GotoNextPage();
            }
            return new WizardUC(wizardManager);
        }

        internal static WizardManager CreateWizardManager()
        {
            var wizardManager = new WizardManager(SystemInstances.Engine, GetCommon());
            wizardManager.Configure(LoadConfiguration());
            return wizardManager;
        }

        internal static XElement LoadConfiguration()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(Pdq).Assembly.Location), ConfigurationFileName);
            return File.Exists(path) ? XElement.Load(path) : new XElement("Wizard");
        }

        /// <summary>The drive maker's common library, or null where it is not installed.</summary>
        private static IAC30Common14 GetCommon()
        {
            try
            {
                var seldelio = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ISeldelioSystemInstance>();
                return seldelio?.GetAC30Common() as IAC30Common14;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return null;
            }
        }
    }
}
