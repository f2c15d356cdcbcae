// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject5 : IVisualObject4
    {
        ILanguageModelGuidInfo LanguageModelGuidInfo { get; }
    }
}
