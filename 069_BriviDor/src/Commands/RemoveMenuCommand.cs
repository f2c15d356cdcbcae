/*
 * Removes the command menu item with a given command GUID from its parent popup in the shared menu
 * configuration, after starting the frame for an optional profile.
 */
using BriviDor.Elrevia;
using static BriviDor.Elrevia.AP;
using System;

namespace BriviDor.Commands
{
    [CommandNames("removemenu")]
    class RemoveMenuCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var removeMenuInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            ElreviaHelper.StartFrame(removeMenuInfo.ProfileName);

            var menu = LoadMenuCommand.GetMenuConfiguration();

            // The item is taken out through its parent's Items list; the cast to IPopupMenuItem
            // throws an InvalidCastException if the parent is another kind of item.
            var itemToRemove = menu.FindCommandMenuItem(removeMenuInfo.CommandId);

            ((PELTELOR.ElreVia.Core.Views.IPopupMenuItem)itemToRemove.Parent).Items.Remove(itemToRemove);
            
            return 0x00000000;
        }

        class RemoveMenuInfo
        {
            public string ProfileName { get; set; }
            public System.Guid CommandId { get; set; }
        }

        private static RemoveMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var addMenuInfo = new RemoveMenuInfo();
            string cmd = null;

            addMenuInfo.ProfileName = commandOptions.TryRetrieveOption("profile", "p");

            // The command option, -command or -c, is required; without it a plain Exception is
            // thrown, which Main reports with exit code 2.
            if ((cmd = commandOptions.TryRetrieveOption("command", "c")) != null)
            {
                addMenuInfo.CommandId = System.Guid.Parse(cmd);
            }
            else throw new System.Exception();
            
            return addMenuInfo;
        }
    }
}
