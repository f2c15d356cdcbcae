// Stand-in for the frame's menu item that runs a command.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.Host
{
    [TypeGuid("{8641a018-28de-453c-bd75-0850ac2ff063}")]
    public class CommandMenuItem : MenuItem, ICommandMenuItem
    {
        [DefaultSerialization("CommandGuid")]
        Guid _commandGuid;

        public CommandMenuItem()
        {
        }

        public CommandMenuItem(Guid commandGuid)
        {
            _commandGuid = commandGuid;
        }

        public Guid CommandGuid
        {
            get { return _commandGuid; }
        }
    }
}
