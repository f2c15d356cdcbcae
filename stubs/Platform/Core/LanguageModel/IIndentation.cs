// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IIndentation
    {
        string Indent { get; }

        void DecrementIndentation();

        void IncrementIndentation();
    }
}
