// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Views
{
    public interface IToolbarConfiguration : PELTELOR.ElreVia.Core.Objects.IArchivable
    {
        IList<IToolbar> Toolbars { get; }

        IToolbar FindToolbar(object arg0, string text);

        IToolbar CreateToolbar(string neutralString);

        ISeparatorToolbarItem CreateSeparatorToolbarItem();

        ICommandToolbarItem CreateCommandToolbarItem(Guid commandGuid);

        object FindCommandToolbarItem(Guid commandGuid);
    }
}
