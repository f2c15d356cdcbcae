// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IParserArgs
    {
        System.Collections.Generic.IList<PELTELOR.ElreVia.Composer.IMsg> Messages { get; }

        PELTELOR.ElreVia.Composer.ITokenStream Tokens { get; }

        PELTELOR.ElreVia.Utilities.CreateSourcePos CreateSourcePos { get; }
    }
}
