// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommand
    {
        System.Guid Category { get; }

        System.Drawing.Icon SmallIcon { get; }

        string Name { get; }

        void ExecuteBatch(string[] args);
    }
}
