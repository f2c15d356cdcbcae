// Stand-in for the platform's commands: a category that groups commands in the menus.
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICommandCategory
    {
        string Text { get; }
    }
}
