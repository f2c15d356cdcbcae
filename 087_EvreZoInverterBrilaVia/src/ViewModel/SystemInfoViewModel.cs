/*
 * Builds a plain-text system report when the page is entered: machine name, OS, bitness and
 * runtime version, then the executing assembly's name, culture, architecture and version, then the
 * active profile's plug-ins. The text is exposed through SystemInfo and copied to the clipboard.
 * Exceptions are swallowed at both levels. A failure inside Plugins leaves whatever lines it had
 * already appended, while a failure elsewhere leaves SystemInfo at its previous value. The change
 * notification is raised in every case.
 */
using EvreZo.Inverter.BrilaVia.Interfaces;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows;

namespace EvreZo.Inverter.BrilaVia.ViewModel
{
    class SystemInfoViewModel : ViewModelBaseWizardManagerEvents, IViewModel, ILocalizable
    {
        #region Private Data

        /// <summary>
        /// Starts empty and stays empty if the first report build throws before assignment.
        /// </summary>
        private string systemInfo = string.Empty;

        #endregion Private Data

        public SystemInfoViewModel(IWizardManager wizardManager, ITask parent, int id) : base(wizardManager, parent, id)
        {
        }

        public string SystemInfo
        {
            get
            {
                return this.systemInfo;
            }
        }

        public override void EnteringPage()
        {
            StringBuilder info = new StringBuilder();
            // The text is assigned before the clipboard call, so SystemInfo still shows the report
            // even if setting the clipboard throws.
            try
            {
                info.AppendLine(Environment.MachineName);
                info.AppendLine(Environment.OSVersion.VersionString);
                info.AppendLine(Environment.Is64BitOperatingSystem ? "64bit" : "32bit");
                info.AppendLine(Environment.Version.ToString());
                info.AppendLine();
                // The assembly containing this class, not the host executable.
                var assembly = Assembly.GetExecutingAssembly();
                info.AppendLine(assembly.GetName().FullName);
                info.AppendLine(assembly.GetName().CultureInfo.DisplayName);
                info.AppendLine(assembly.GetName().ProcessorArchitecture.ToString());
                info.AppendLine(assembly.GetName().Version.ToString());
                info.AppendLine();
                Plugins(info);
                systemInfo = info.ToString();
                Clipboard.SetText(systemInfo);
            }
            catch { }
            
            // Raised outside the try, so bindings refresh whether or not the report was built.
            OnPropertyChanged("SystemInfo");
            base.EnteringPage();
        }

        /// <summary>
        /// Adds one line per plug-in, "title padded to 40 chars + version", marked " (ext)" for
        /// extensions; lines starting with "Seldelio" come first, then a blank line, then all the
        /// rest.
        /// </summary>
        private void Plugins(StringBuilder sb)
        {
            // Lines appended before an exception remain in the builder, so a failure partway
            // through yields a truncated plug-in list rather than none.
            try
            { 
                PELTELOR.ElreVia.Core.Components.PlugInCache pc = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache;
                sb.AppendLine("Active Profile: " + PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.ActiveProfileName);
                sb.AppendLine();
                List<string> list = new List<string>();
                // The version listed for each plug-in is the one the active profile's constraint
                // selects from the cached versions. A plug-in with no versions, no constraint or
                // no matching version is omitted.
                foreach (Guid pluginId in PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
                {
                    IEnumerable<Version> versions = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(pluginId);
                    PELTELOR.ElreVia.Core.Components.VersionConstraint constraint = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(pluginId);
                    if (versions != null && constraint != null)
                    {
                        Version v = constraint.FindVersionFast(versions);
                        if (v != null)
                        {
                            PELTELOR.ElreVia.Core.Components.PlugInName plugin = new PELTELOR.ElreVia.Core.Components.PlugInName(pluginId, v);
                            // PadRight only pads and never truncates. A 13-character title gets 27
                            // spaces and then the version, while a title over 40 characters runs
                            // straight into the version.
                            string info = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugin).Title.PadRight(40) + v.ToString();
                            if (PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.ActiveProfile.IsExtension(pluginId))
                            {
                                info += " (ext)";
                            }
                            list.Add(info);
                        }
                    }
                }
                // Sorted before the split, so both the Seldelio group and the remaining group come
                // out in alphabetical order.
                list.Sort();
                foreach (string info in list)
                {
                    if (info.StartsWith("Seldelio"))
                    {
                        sb.AppendLine(info);
                    }
                }
                sb.AppendLine();
                // Every line not written by the first loop is written here, so each plug-in
                // appears exactly once.
                foreach (string info in list)
                {
                    if (!info.StartsWith("Seldelio"))
                    {
                        sb.AppendLine(info);
                    }
                }
            }
            catch { }
        }
    }
}
