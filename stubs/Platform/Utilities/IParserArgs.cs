// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IParserArgs
    {
        IList<IMsg> Messages { get; }

        ITokenStream Tokens { get; }

        CreateSourcePos CreateSourcePos { get; }
    }
}
