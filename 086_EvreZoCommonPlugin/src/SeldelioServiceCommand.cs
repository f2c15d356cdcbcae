/*
 * Provides a help-category command that opens an about box for this assembly and for the installed
 * plug-in components marked with IAmSeldelio. The command is always enabled and visible. Run with
 * one argument, it fills the model with this assembly's name, culture and version. It then scans
 * the plug-in cache, checking every version of every plug-in, and adds one component line for each
 * version that has a type whose interface name ends in IAmSeldelio. The dialog is modal.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Commands;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using Seldelio.Common;
using Seldelio.Common.Properties;
using Seldelio.Common.Localisation;

namespace EvreZo.Common.Plugin
{
    [TypeGuid("{10E000A4-43AD-4492-A426-90E867DDC452}")]
    public class SeldelioServiceCommand : IStandardCommand, IAmSeldelio
    {
        #region IStandardCommand Members

        /// <summary>
        /// The single argument produced here matches the one-argument check in ExecuteBatch.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[] { Strings.SeldelioServiceInformation };
        }

        public void AddedToUI()
        {
            // do nothing
        }

        public string[] BatchCommand
        {
            get
            {
                // Pairs the command name with its description.
                return new[] { Strings.SeldelioServiceInformation, Strings.SeldelioServiceInformationDescription };
            }
        }

        public Guid Category
        {
            get 
            {
                return ElreViaGuids.HelpCategory;
            }
        }

        public string Description
        {
            get 
            { 
                return Strings.SeldelioServiceInformationDescription;
            }
        }

        public bool Enabled
        {
            get 
            {
                // Enabled and IsVisible return true regardless of state or context.
                return true;
            }
        }

        public void ExecuteBatch(string[] arguments)
        {
			// Null, or any count other than one, does nothing.
			if (arguments != null && arguments.Length == 1)
            {
                ShowAboutBox();
            }
            
        }

        private void ShowAboutBox()
        {
            var abx = new CommonAboutBox();
            var data = new CommonAboutBoxModel();
            SetApplicationDetails(data);
            SetComponentDetails(data);
            abx.BindData(data);
            // ShowDialog blocks until the user closes the box.
            abx.ShowDialog();
        }

        private void SetComponentDetails(CommonAboutBoxModel data)
        {
            // Any exception stops the scan but not the dialog; components found before it stay in
            // the list.
            try
            {
                var p = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache;
                Guid[] plugins = p.GetPlugIns();
                foreach (Guid pluginGuid in plugins)
                {
                    ExaminePluginForSeldelioInterface(data, p, pluginGuid);
                }
                return;
            }
            catch (Exception)
            {
                // do nothing
            }
        }

        private void ExaminePluginForSeldelioInterface(CommonAboutBoxModel data, PlugInCache pic, Guid pluginGuid)
        {
            var versions = pic.GetPlugInVersionsFast(pluginGuid);
            foreach (var version in versions)
            {
                var name = new PlugInName(pluginGuid, version);
                var entry = pic.GetPlugInInformation(name);
                var types = entry.TypeInfos;
                // The break after the first matching type keeps a plug-in version from being
                // listed twice. Each version of a plug-in is examined on its own, so several
                // versions can each add a line.
                foreach (var type in types)
                {
                    var isSeldelioComponent = PluginHasSeldelioInterface(data, entry, type);
                    if (isSeldelioComponent)
                        break;
                }
            }
        }

        private bool PluginHasSeldelioInterface(CommonAboutBoxModel data, PlugInInformation pluginInformation, TypeInformation typeInformation)
        {
            IEnumerable<string> ifs = typeInformation.ItfTypesFast;
            // Only the simple type name is used, so the namespace plays no part in the match.
            string itf = typeof(IAmSeldelio).Name;
            bool isSeldelioComponent = false;
            foreach (string interfaceName in ifs)
            {
                // A case-insensitive suffix match on the interface name, so a name that ends in
                // "IAmSeldelio" under any namespace counts. If an interface name is shorter than
                // that, the negative index makes Compare throw, and the catch in
                // SetComponentDetails stops the whole scan.
                if (string.Compare(interfaceName, interfaceName.Length - itf.Length, itf, 0, itf.Length, true) == 0)
                {
                    string detail = pluginInformation.Company + "\n" + pluginInformation.Product + " - V" +
                        pluginInformation.Name.Version + "\n" + pluginInformation.Copyright;
                    data.Components.Add(new stringPair { Message = pluginInformation.Title.ToString(), Detail = detail });
                    isSeldelioComponent = true;
                    break;
                }
            }
            return isSeldelioComponent; 
        }


        private void SetApplicationDetails(CommonAboutBoxModel data)
        {
            data.ApplicationName = Strings.SeldelioFennotor;
            // The details are the assembly's full name, its culture's display name and its
            // version, joined by spaces.
            data.ApplicationDetails = GetType().Assembly.GetName().FullName + " " +
                GetType().Assembly.GetName().CultureInfo.DisplayName + " " + GetType().Assembly.GetName().Version.ToString();
        }

        public bool IsVisible(bool contextMenu)
        {
            return true;
        }

        public Icon LargeIcon
        {
            get
            {
                return Seldelio.Common.Properties.Resources.PC_Black;
            }
        }

        public string Name
        {
            get 
            {
                return Strings.SeldelioServiceInformation;
            }
        }

        public void RemovedFromUI()
        {
            // do nothing
        }

        public Icon SmallIcon
        {
            get 
            {
                return Seldelio.Common.Properties.Resources.PC_Black16;
            }
        }

        public string ToolTipText
        {
            get 
            {
                return Strings.SeldelioServiceInformationToolTip;
            }
        }

        #endregion
    }
}
