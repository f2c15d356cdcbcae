// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public interface ICommandManager9 : PELTELOR.ElreVia.LanguageModelUtilities.ICommandManager8
    {
        object GetCustomizedCommand(System.Guid arg0);
    }
}
