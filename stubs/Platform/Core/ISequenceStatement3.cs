// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ISequenceStatement3 : PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2
    {
        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.LanguageModel.IStatement> StatementList { get; }
    }
}
