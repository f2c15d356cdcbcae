// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.TextList
{
    public interface ITextListEnumerationInfo
    {
        string Name { get; }

        IType Type { get; set; }

        void Initialize(string name, IType type);
    }
}
