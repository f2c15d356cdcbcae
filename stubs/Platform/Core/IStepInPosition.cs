// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IStepInPosition
    {
        PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint StepOutBreakpoint { get; }

        int SignatureId { get; }

        object KindOfCall { get; }
    }
}
