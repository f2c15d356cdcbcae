// Stand-in for the platform's command manager: a command as the user customized it (whether it
// may run, asked with the command that would run it).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICustomizedCommand
    {
        bool GetEnabled(object command);
    }
}
