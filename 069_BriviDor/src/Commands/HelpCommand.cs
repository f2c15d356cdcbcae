/*
 * Handles 'help' and '/?': it refuses any extra option, then prints the help text and returns 0.
 */
namespace BriviDor.Commands
{
    [CommandNames("help", "/?")]
    public class HelpCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            CommandFactory.ProcessCommandOptions<object>(commandLine, null);
            CommandFactory.PrintHelp();
            return 0;
        }
    }
}
