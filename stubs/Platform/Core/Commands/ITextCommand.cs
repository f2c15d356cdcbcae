// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command whose argument is a text the user types or picks in the frame.</summary>
    public interface ITextCommand : ICommand
    {
        /// <summary>The words that name the command in a batch.</summary>
        string[] BatchCommand { get; }

        /// <summary>The text the frame shows for the command now.</summary>
        string CurrentText { get; }

        /// <summary>The arguments for ExecuteBatch when the user entered the text.</summary>
        string[] CreateBatchArguments(string stText);
    }
}
