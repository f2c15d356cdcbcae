// The drive tool's task: one tile of the start page with the wizard pages it leads through.
using System.Collections.Generic;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface ITask
    {
        int Id { get; }
        int Index { get; }
        string Name { get; }
        bool IsDriveOnline { get; }
        bool IsEnabled { get; }
        int Height { get; }
        int Width { get; }
        List<IViewModel> Pages { get; }
    }
}
