/*
 * Loads a menu configuration from an XML archive file into a static field that the other menu
 * commands in the same process read through GetMenuConfiguration. A batch can therefore run
 * loadmenu once and then chain addmenu, removemenu and locatemenu on the same object.
 */
using BriviDor.Elrevia;
using static BriviDor.Elrevia.AP;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using _3SViews = PELTELOR.ElreVia.Core.Views;

namespace BriviDor.Commands
{
    [CommandNames("loadmenu")]
    public class LoadMenuCommand : ICommand
    {
        private static _3SViews.IMenuConfiguration menuConfiguration;

        public static _3SViews.IMenuConfiguration GetMenuConfiguration()
        {
            // Without an earlier loadmenu the fallback result is not stored in the field, so each
            // such call runs LoadMenuConfiguration again.
            return menuConfiguration ?? Frame.Configuration.LoadMenuConfiguration(null, null);
        }

        public int Execute(CommandLine commandLine)
        {
            var loadMenuInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            ElreviaHelper.StartFrame(loadMenuInfo.ProfileName);

            var archiveReader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(Guids.Objects.XmlArchiveReader);
            archiveReader.Initialize(loadMenuInfo.File);
            menuConfiguration = (_3SViews.IMenuConfiguration)archiveReader.Load();

            return 0x00000000;
        }

        private class LoadMenuInfo
        {
            public string ProfileName { get; set; }
            public string File { get; set; }
        }

        private static LoadMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var loadMenuInfo = new LoadMenuInfo();

            loadMenuInfo.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            loadMenuInfo.File = commandOptions.RetrieveOption("file", "f");
            
            return loadMenuInfo;
        }
    }
}
