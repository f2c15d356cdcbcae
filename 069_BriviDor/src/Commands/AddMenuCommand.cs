/*
 * Inserts a command item or a separator into the menu configuration next to an existing command
 * item. Options are parsed into an AddMenuInfo, the frame is started for the chosen profile, and
 * the menu comes from LoadMenuCommand.GetMenuConfiguration, so a menu loaded earlier by loadmenu
 * in the same process is the one edited. The reference command's parent popup always receives the
 * new item, even when the position is first or last, so a reference GUID is needed in every case.
 */
using System;
using _3SObjects = PELTELOR.ElreVia.Core.Objects;
using _3SComponents = PELTELOR.ElreVia.Core.Components;
using _3SViews = PELTELOR.ElreVia.Core.Views;
using _3SDevice = PELTELOR.ElreVia.DeviceObject;
using BriviDor.Elrevia;
using static BriviDor.Elrevia.AP;
using System.Linq;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;

namespace BriviDor.Commands
{
    [CommandNames("addmenu")]
    class AddMenuCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            // Parsing goes through CommandFactory with the local ProcessCommandOptions, which
            // throws when neither a command nor a separator is given, or when no position option
            // is given.
            var addMenuInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            ElreviaHelper.StartFrame(addMenuInfo.ProfileName);

            var menu = LoadMenuCommand.GetMenuConfiguration();

            var referenceItem = menu.FindCommandMenuItem(addMenuInfo.ReferenceCommandId);
            var parentItem = (IPopupMenuItem)referenceItem.Parent;

            // Stays -1 when no sibling's CommandGuid matches the reference; the Before and After
            // cases clamp that value.
            var referenceItemIndex = -1;
            for (int i = 0; i < parentItem.Items.Count; i++)
            {
                var curItem = parentItem.Items[i] as ICommandMenuItem;
                if (curItem != null && curItem.CommandGuid == referenceItem.CommandGuid)
                {
                    referenceItemIndex = i;
                    break;
                }
            }

            var position = 0;

            switch (addMenuInfo.WherePosition)
            {
                case Where.First:
                    position = 0;
                    break;

                case Where.Last:
                    // Count places the new item after every existing item.
                    position = parentItem.Items.Count;
                    break;

                case Where.Before:
                    // Example: with three items and the reference at index 1, Before gives 1, so
                    // the new item takes the reference's old slot; a reference index of -1 gives
                    // 0.
                    position = Math.Max(referenceItemIndex, 0);
                    break;

                case Where.After:
                    // Same example: After gives 2; an index of -1 gives 0, and a reference at the
                    // last index gives Count.
                    position = Math.Min(referenceItemIndex + 1, parentItem.Items.Count);
                    break;
            }

            var newItem = !addMenuInfo.IsSeparator
                ? (IMenuItemBase)menu.CreateCommandMenuItem(addMenuInfo.CommandId)
                : (IMenuItemBase)menu.CreateSeparatorMenuItem();

            parentItem.Items.Insert(position, newItem);

            return 0x00000000;
        }

        enum Where
        {
            First, Last, Before, After
        }

        class AddMenuInfo
        {
            public string ProfileName { get; set; }
            public System.Guid CommandId { get; set; }
            public bool IsSeparator { get; set; }
            public Where WherePosition { get; set; }
            public System.Guid ReferenceCommandId { get; set; }
        }

        private static AddMenuInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var addMenuInfo = new AddMenuInfo();
            string cmd = null;

            addMenuInfo.ProfileName = commandOptions.TryRetrieveOption("profile", "p");

            // A command GUID takes precedence over -separator when both are given; a bare flag
            // such as -separator parses to an empty value, which is non-null and so counts as
            // present.
            if ((cmd = commandOptions.TryRetrieveOption("command", "c")) != null)
            {
                addMenuInfo.CommandId = System.Guid.Parse(cmd);
            }
            else if (commandOptions.TryRetrieveOption("separator") != null)
            {
                addMenuInfo.IsSeparator = true;
            }
            else throw new System.Exception();

            // Position options are tried in the order before, after, first, last, and the first
            // one present wins; each needs a GUID value, and Guid.Parse throws a FormatException
            // for a malformed one.
            if ((cmd = commandOptions.TryRetrieveOption("before")) != null)
            {
                addMenuInfo.WherePosition = Where.Before;
                addMenuInfo.ReferenceCommandId = System.Guid.Parse(cmd);
            }
            else if ((cmd = commandOptions.TryRetrieveOption("after")) != null)
            {
                addMenuInfo.WherePosition = Where.After;
                addMenuInfo.ReferenceCommandId = System.Guid.Parse(cmd);
            }
            else if ((cmd = commandOptions.TryRetrieveOption("first")) != null)
            {
                addMenuInfo.WherePosition = Where.First;
                addMenuInfo.ReferenceCommandId = System.Guid.Parse(cmd);
            }
            else if ((cmd = commandOptions.TryRetrieveOption("last")) != null)
            {
                addMenuInfo.WherePosition = Where.Last;
                addMenuInfo.ReferenceCommandId = System.Guid.Parse(cmd);
            }
            else throw new System.Exception();

            return addMenuInfo;
        }
    }
}
