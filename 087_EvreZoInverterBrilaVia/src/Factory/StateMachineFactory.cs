/*
 * Turns the Page and Transition elements of a wizard task's XML into transition rules on the
 * wizard manager's state machine, each tagged with the task id. A rule from page 0 to page 1 is
 * always added first, before any XML is read. Each Transition inside a Page yields a rule from the
 * page's id to the transition's target, and its kind is chosen by the rule attribute.
 */
using System;
using System.Xml.Linq;

using PELTELOR.ElreVia.Core;

namespace EvreZo.Inverter.BrilaVia.Factory
{
    using System.Diagnostics;
    using Model.State_Machine;
    using Interfaces;

    /// <summary>
    /// Creates the page transition rules of the wizard state machine.
    /// </summary>
    internal class StateMachineFactory
    {
        /// <summary>
        /// Add Transition rules according to next page.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="wizardManager"></param>
        /// <param name="taskId"></param>
        internal static void AddPageStateToStateMachine(XElement data, IWizardManager wizardManager, int taskId)
        {
            try
            {
                IPageTransition wizardPageTransition = null;
                wizardPageTransition = new AlwaysPageTransition(taskId, 0, 1);
                wizardManager.StateMachine.AddTransitionRule(wizardPageTransition);
                // Elements are read in document order, so the rules are added in that order too.
                foreach (XElement page in data.Elements("Page"))
                {
                    foreach (XElement transition in page.Elements("Transition"))
                    {

                        try
                        {
                            // Ids go through Convert.ToInt16, so a value outside -32768..32767,
                            // non-numeric text or a missing attribute throws; the catch below
                            // reports an error message and a trace, and skips only that
                            // transition.
                            int sourceId = Convert.ToInt16(page.Attribute("id").Value);
                            int targetId = Convert.ToInt16(transition.Attribute("to").Value);
                            // Matching ignores case, so both "valid" and "Valid" give a
                            // ValidPageTransition.
                            switch (transition.Attribute("rule").Value.ToUpperInvariant())
                            {
                                case "ALWAYS":
                                    wizardPageTransition = new AlwaysPageTransition(taskId, sourceId, targetId);
                                    break;
                                case "VALID":
                                    wizardPageTransition = new ValidPageTransition(taskId, sourceId, targetId);
                                    break;
                            }
                            if (wizardPageTransition != null)
                            {
                                wizardManager.StateMachine.AddTransitionRule(wizardPageTransition);
                            }
                        }
                        catch (Exception ex)
                        {
                            SystemInstances.Engine.MessageService.Error(" Error creating transition rule");
                            Trace.TraceError("PDQ:AddPageStateToStateMachine");
                        }
                    }
                }
            }
            catch
            {
                Trace.TraceError("PDQ:AddPageStateToStateMachine2");
            }
        }

    }
}
