// Stand-in for the frame's configuration store: the menu configuration of a profile (and user) is
// the file PROFILE[.USER].menu in the profiles folder, an XML archive; without that file the menu
// is the frame's own: a popup per command category with its commands.
using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.XmlArchive;

namespace PELTELOR.ElreVia.Core.Host
{
    public class FrameConfiguration : IFrameConfiguration
    {
        /// <summary>A null profile is the active one.</summary>
        static string GetMenuConfigurationFilePath(string stProfile, string stUser)
        {
            ComponentManager manager = ComponentManager.Singleton;
            string stName = (stProfile ?? manager.ActiveProfileName ?? "Default") + (stUser != null ? "." + stUser : "");
            return Path.Combine(manager.ProfilesFolder, stName + ".menu");
        }

        public IMenuConfiguration LoadMenuConfiguration(string stProfile, string stUser)
        {
            string stPath = GetMenuConfigurationFilePath(stProfile, stUser);
            if (!File.Exists(stPath))
                return CreateFrameMenuConfiguration();
            var reader = new XmlArchiveReader();
            reader.Initialize(stPath);
            return (IMenuConfiguration)reader.Load();
        }

        public void SaveMenuConfiguration(string stProfile, string stUser, IMenuConfiguration result)
        {
            string stPath = GetMenuConfigurationFilePath(stProfile, stUser);
            Directory.CreateDirectory(Path.GetDirectoryName(stPath));
            var writer = new XmlArchiveWriter();
            writer.Initialize(stPath, Encoding.UTF8);
            writer.Save((IArchivable)result);
        }

        static IMenuConfiguration CreateFrameMenuConfiguration()
        {
            var configuration = new MenuConfiguration();
            var manager = (CommandManager)SystemInstances.Engine.CommandManager;
            foreach (ICommandCategory category in manager.Categories)
            {
                IPopupMenuItem popup = configuration.CreatePopupMenuItem(category.Text);
                foreach (ICommand command in manager.GetCommands(TypeGuidAttribute.FromObject(category).Guid).Cast<ICommand>())
                    popup.Items.Add(configuration.CreateCommandMenuItem(TypeGuidAttribute.FromObject(command).Guid));
                configuration.Items.Add(popup);
            }
            return configuration;
        }

        public void SaveViewStartupConfiguration(string stProfile, IViewStartupConfiguration result)
        {
            throw new NotImplementedException();
        }

        public IViewStartupConfiguration LoadViewStartupConfiguration(string stProfile)
        {
            throw new NotImplementedException();
        }

        public void SaveShortcutConfiguration(string stProfile, string stUser, IShortcutConfiguration result)
        {
            throw new NotImplementedException();
        }

        public IShortcutConfiguration LoadShortcutConfiguration(string stProfile, string stUser)
        {
            throw new NotImplementedException();
        }

        public void SaveToolbarConfiguration(string stProfile, string stUser, IToolbarConfiguration result)
        {
            throw new NotImplementedException();
        }

        public IToolbarConfiguration LoadToolbarConfiguration(string stProfile, string stUser)
        {
            throw new NotImplementedException();
        }
    }
}
