// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IGotoDefinition
    {
        PELTELOR.ElreVia.Composer.ISourcePos GetDefinitionPos(PELTELOR.ElreVia.Composer.IMTokenId selTok, PELTELOR.ElreVia.Utilities.IEntry2 entry, PELTELOR.ElreVia.Utilities.IMDecl me);
    }
}
