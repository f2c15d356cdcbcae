// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IParameterSet5 : IParameterSet4
    {
        void EndUpdate();

        void BeginUpdate();
    }
}
