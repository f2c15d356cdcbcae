// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public delegate void OnChangingPreparedValuesEventHandler(object sender, PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);
}
