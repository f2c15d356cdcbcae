// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>A command that the frame offers as a list of subcommands, one picked by its index.</summary>
    public interface IListCommand : ICommand
    {
        /// <summary>The words that name the command in a batch.</summary>
        string[] BatchCommand { get; }

        /// <summary>The texts of the subcommands the frame shows now.</summary>
        string[] Subcommands { get; }

        /// <summary>The arguments for ExecuteBatch when the user picked the subcommand with this index.</summary>
        string[] CreateBatchArguments(int nIndex);
    }
}
