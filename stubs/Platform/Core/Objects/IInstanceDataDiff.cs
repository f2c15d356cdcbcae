// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IInstanceDataDiff
    {
        bool NeedsChange { get; }

        PELTELOR.ElreVia.Core.Objects.IUndoableAction Apply(PELTELOR.ElreVia.Composer.IModuleInstance mi);

        string GetDataLossWarning();
    }
}
