// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IMessages
    {
        object Where(System.Action<object> arg0);
    }
}
