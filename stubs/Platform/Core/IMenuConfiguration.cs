// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public interface IMenuConfiguration : PELTELOR.ElreVia.Core.Objects.IArchivable
    {
        IList<IMenuItemBase> Items { get; }

        IPopupMenuItem CreatePopupMenuItem(string defaultText);

        IPopupMenuItem FindPopupMenuItem(object arg0, string[] subStrings);

        IMenuItemBase CreateSeparatorMenuItem();

        IMenuItemBase CreateCommandMenuItem(Guid commandGuid);

        object FindCommandMenuItem(Guid commandGuid);
    }
}
