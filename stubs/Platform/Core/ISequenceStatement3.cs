// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core
{
    public interface ISequenceStatement3 : ISequenceStatement2
    {
        IEnumerable<IStatement> StatementList { get; }
    }
}
