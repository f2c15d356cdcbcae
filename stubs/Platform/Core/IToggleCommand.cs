// Stand-in for the platform's commands: a command shown checked or unchecked.
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
    public interface IToggleCommand : IStandardCommand
    {
        bool Checked { get; }

        bool RadioCheck { get; }
    }
}
