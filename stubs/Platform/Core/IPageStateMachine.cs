// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface IPageStateMachine
    {
        void AddTransitionRule(IPageTransition wizardPageTransition);
    }
}
