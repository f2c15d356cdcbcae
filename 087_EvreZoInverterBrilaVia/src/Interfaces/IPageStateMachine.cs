// The wizard's page state machine: the transition rules of the tasks.
using EvreZo.Inverter.BrilaVia.Model.State_Machine;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IPageStateMachine
    {
        void AddTransitionRule(IPageTransition wizardPageTransition);
        int NextPage(int taskId, int pageId, bool pageValid);
    }
}
