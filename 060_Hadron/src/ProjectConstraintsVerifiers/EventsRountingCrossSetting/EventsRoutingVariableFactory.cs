/*
 * Turns a binding into a routing variable for one side, input or output, fixed at construction.
 * Create resolves that side's variable name through the expression factory and returns null when
 * the name gives no expression or no data location, and the verifier filters those nulls out.
 */
using CodeBase.Expressions;
using System;
using Hadron.Bindings;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    internal class EventsRoutingVariableFactory
    {
        private readonly bool isInput;
        private readonly IExpressionResumeFactory factory;

        public EventsRoutingVariableFactory(bool isInput, IExpressionResumeFactory factory)
        {
            if (factory == null) throw new ArgumentNullException(nameof(factory));

            this.isInput = isInput;
            this.factory = factory;
        }

        public EventsRoutingVariable Create(ICpuEventsRoutingBinding eventsRoutingBinding)
        {
            if (eventsRoutingBinding == null) throw new ArgumentNullException(nameof(eventsRoutingBinding));

            string expression = isInput ? eventsRoutingBinding.InputVariableName : eventsRoutingBinding.OutputVariableName;
            ExpressionResume expressionResume = factory.GetExpression(expression);

            if (expressionResume?.DataLocation == null)
                return null;

            return new EventsRoutingVariable(expressionResume, eventsRoutingBinding);
        }
    }
}
