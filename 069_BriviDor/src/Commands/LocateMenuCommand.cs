/*
 * Adds a localized name to a popup menu item that is located by its English names. The path option
 * is split on ::, and the item found gets the text under the culture named by the culture option,
 * working on the menu shared through LoadMenuCommand.GetMenuConfiguration.
 */
using BriviDor.Elrevia;
using _3SObjects = PELTELOR.ElreVia.Core.Objects;
using _3SComponents = PELTELOR.ElreVia.Core.Components;
using _3SViews = PELTELOR.ElreVia.Core.Views;
using _3SDevice = PELTELOR.ElreVia.DeviceObject;
using System;
using System.Resources;
using static BriviDor.Elrevia.AP;
using System.Globalization;

namespace BriviDor.Commands
{
    [CommandNames("locatemenu")]
    public class LocateMenuCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var locateMenuInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            ElreviaHelper.StartFrame(locateMenuInfo.ProfileName);

            var menu = LoadMenuCommand.GetMenuConfiguration();

            // Empty segments are dropped, so File::Open and ::File::Open:: both give the path
            // File, Open.
            var path = locateMenuInfo.Path.Split(new string[] { "::" }, StringSplitOptions.RemoveEmptyEntries);

            // The lookup always uses the en culture names, whatever culture is being added.
            var menuItem = menu.FindPopupMenuItem(CultureInfo.GetCultureInfo("en"), path);

            menuItem.LocalizedNames.Add(new CultureInfo(locateMenuInfo.Culture), locateMenuInfo.Text);

            return 0x00000000;
        }

        private class LocateMenuInfo
        {
            public string ProfileName { get; set; }
            public string Path { get; set; }
            public string Culture { get; set; }
            public string Text { get; set; }
        }

        private static LocateMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var locateMenuInfo = new LocateMenuInfo();

            locateMenuInfo.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            locateMenuInfo.Path = commandOptions.RetrieveOption("path", "p");
            locateMenuInfo.Culture = commandOptions.RetrieveOption("culture", "c");
            locateMenuInfo.Text = commandOptions.RetrieveOption("text", "t");

            return locateMenuInfo;
        }
    }
}
