// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode4 : ICompiledCode3
    {
        bool GetFlag(CompiledCodeFlags flag);

        void SetFlag(CompiledCodeFlags flag, bool bSet);
    }
}
