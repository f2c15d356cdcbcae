// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParameters
    {
        void Add(object g, int arg1);
    }
}
