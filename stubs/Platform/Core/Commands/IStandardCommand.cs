// Stand-in for the platform's commands: a command that also runs from its batch words.
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IStandardCommand : ICommand
    {
        /// <summary>The words that name the command in a batch, e.g. { "messages", "next" }.</summary>
        string[] BatchCommand { get; }

        /// <summary>The arguments for ExecuteBatch when the command runs from the user interface; null to cancel.</summary>
        string[] CreateBatchArguments();
    }
}
