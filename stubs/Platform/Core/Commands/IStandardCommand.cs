// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IStandardCommand
    {
        bool Enabled { get; }

        string Name { get; }

        string[] CreateBatchArguments();

        void ExecuteBatch(string[] args2);

        bool IsVisible(bool arg0);
    }
}
