// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IDefSyn : PELTELOR.ElreVia.Utilities.IEntrySyn
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IMToken> ValTokens { get; }

        PELTELOR.ElreVia.Composer.ISourcePos Pos { get; }

        string Name { get; }
    }
}
