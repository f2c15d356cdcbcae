// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ICompiledCode6 : ICompiledCode5
    {
        void PadWithNops(int nSizeBytes);
    }
}
