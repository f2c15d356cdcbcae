// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IMenuConfiguration : PELTELOR.ElreVia.Core.Objects.IArchivable
    {
        IList<IMenuItemBase> Items { get; }

        IPopupMenuItem CreatePopupMenuItem(string defaultText);

        /// <summary>The popup reached through popups of these names (in the culture, or the default names when it is null), or null.</summary>
        IPopupMenuItem FindPopupMenuItem(CultureInfo culture, string[] path);

        IMenuItemBase CreateSeparatorMenuItem();

        ICommandMenuItem CreateCommandMenuItem(Guid commandGuid);

        /// <summary>The first item of the command anywhere in the menu, or null.</summary>
        ICommandMenuItem FindCommandMenuItem(Guid commandGuid);
    }
}
