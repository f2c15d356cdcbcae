/*
 * Contract for a dump section whose contents are read in by one Load call.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal interface ICoreDumpSection
    {
        void Load();
    }
}
