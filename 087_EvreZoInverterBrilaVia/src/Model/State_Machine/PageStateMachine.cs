// The wizard's page state machine: the next page of a task is the target of the first rule from
// the page that the page's state allows, -1 when none does.
using System.Collections.Generic;
using EvreZo.Inverter.BrilaVia.Interfaces;

namespace EvreZo.Inverter.BrilaVia.Model.State_Machine
{
    public class PageStateMachine : IPageStateMachine
    {
        private readonly List<IPageTransition> rules = new List<IPageTransition>();

        public void AddTransitionRule(IPageTransition wizardPageTransition)
        {
            rules.Add(wizardPageTransition);
        }

        public int NextPage(int taskId, int pageId, bool pageValid)
        {
            foreach (IPageTransition rule in rules)
            {
                if (rule.TaskId == taskId && rule.SourceId == pageId && rule.Allows(pageValid))
                {
                    return rule.TargetId;
                }
            }
            return -1;
        }
    }
}
