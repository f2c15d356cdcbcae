// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement2 : ISequenceStatement, IStatement
    {
        void AddStatement(object frameMgrInit);
    }
}
