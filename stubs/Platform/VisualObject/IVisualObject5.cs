// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualObject
{
    public interface IVisualObject5 : PELTELOR.ElreVia.VisualObject.IVisualObject4
    {
        PELTELOR.ElreVia.VisualObject.ILanguageModelGuidInfo LanguageModelGuidInfo { get; }
    }
}
