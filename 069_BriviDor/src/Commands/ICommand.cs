/*
 * Any implementer supplies Execute, which takes a CommandLine and returns an int.
 */
namespace BriviDor.Commands
{
	public interface ICommand
	{
		int Execute(CommandLine commandLine);
	}
}
