// Stand-in for the frame's menu configuration: the popups of the menu bar with their commands and
// separators, archived with the XML archive.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{cf001d68-0078-4d1d-b3d9-aa7864526469}")]
    public class MenuConfiguration : GenericObject2, IMenuConfiguration
    {
        [DefaultSerialization("Items")]
        MenuItemList _items = new MenuItemList();

        public IList<IMenuItemBase> Items
        {
            get { return _items; }
        }

        public IPopupMenuItem CreatePopupMenuItem(string defaultText)
        {
            return new PopupMenuItem(defaultText);
        }

        public IMenuItemBase CreateSeparatorMenuItem()
        {
            return new SeparatorMenuItem();
        }

        public ICommandMenuItem CreateCommandMenuItem(Guid commandGuid)
        {
            return new CommandMenuItem(commandGuid);
        }

        /// <summary>Names match without their '&amp;' marks and regardless of case.</summary>
        public IPopupMenuItem FindPopupMenuItem(CultureInfo culture, string[] path)
        {
            IPopupMenuItem found = null;
            IList<IMenuItemBase> items = _items;
            foreach (string stName in path)
            {
                found = items.OfType<IPopupMenuItem>().FirstOrDefault(p => NamesMatch(culture != null ? p.GetLocalizedText(culture, true) : p.DefaultName, stName));
                if (found == null)
                    return null;
                items = found.Items;
            }
            return found;
        }

        static bool NamesMatch(string stName, string stWanted)
        {
            return stName != null && string.Equals(stName.Replace("&", ""), stWanted.Replace("&", ""), StringComparison.OrdinalIgnoreCase);
        }

        public ICommandMenuItem FindCommandMenuItem(Guid commandGuid)
        {
            return FindCommandMenuItem(_items, commandGuid);
        }

        static ICommandMenuItem FindCommandMenuItem(IEnumerable<IMenuItemBase> items, Guid commandGuid)
        {
            foreach (IMenuItemBase item in items)
            {
                ICommandMenuItem command = item as ICommandMenuItem;
                if (command != null && command.CommandGuid == commandGuid)
                    return command;
                IPopupMenuItem popup = item as IPopupMenuItem;
                ICommandMenuItem found = popup == null ? null : FindCommandMenuItem(popup.Items, commandGuid);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
