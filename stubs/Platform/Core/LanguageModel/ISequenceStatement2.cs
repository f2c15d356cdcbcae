// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement2 : PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement, PELTELOR.ElreVia.Core.LanguageModel.IStatement
    {
        void AddStatement(object frameMgrInit);
    }
}
