// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListEnumerationInfo
    {
        string Name { get; }

        PELTELOR.ElreVia.Core.LanguageModel.IType Type { get; set; }

        void Initialize(string name, PELTELOR.ElreVia.Core.LanguageModel.IType type);
    }
}
