// Stand-in for the platform (declared from what its callers use).
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommand
    {
        Guid Category { get; }

        Icon SmallIcon { get; }

        string Name { get; }

        void ExecuteBatch(string[] args);
    }
}
