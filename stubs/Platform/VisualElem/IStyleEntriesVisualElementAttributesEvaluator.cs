// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.VisualElem
{
    public interface IStyleEntriesVisualElementAttributesEvaluator
    {
        System.Collections.Generic.List<PELTELOR.ElreVia.Core.IInitializationFromStyle> GetStyleInitializations();

        void Intialize(object typeName);
    }
}
