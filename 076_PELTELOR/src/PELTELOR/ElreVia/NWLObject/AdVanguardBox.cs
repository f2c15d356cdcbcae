
/*
 * Static helpers check whether a box tree box is also an IBoxTreeBox8 and, if so, read its
 * extensible-input or snippet flag.
 */
namespace PELTELOR.ElreVia.NWLObject
{
    abstract class AdVanguardBox
    {
        public static bool IsIBoxTreeBox8(IBoxTreeBox ibtb)
        {
            return ibtb as IBoxTreeBox8 != null;
        }

        public static bool ContainsExtensibleInputs(IBoxTreeBox ibtb)
        {
            // A null or non-IBoxTreeBox8 box gives false, because the cast only runs after the
            // type check passes.
            return ibtb as IBoxTreeBox8 != null && ((IBoxTreeBox8)ibtb).ContainsExtensibleInputs == true;
        }

        public static bool ProvidesSTSnippet(IBoxTreeBox ibtb)
        {
            return ibtb as IBoxTreeBox8 != null && ((IBoxTreeBox8)ibtb).ProvidesSTSnippet == true;
        }
    }
}
