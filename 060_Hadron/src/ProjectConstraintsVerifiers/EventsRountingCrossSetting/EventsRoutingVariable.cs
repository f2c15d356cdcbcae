/*
 * Pairs a resolved routing expression with the binding it came from and exposes the expression's
 * text, data location, memory area and bit flag for the cross-setting check. The location
 * properties read through ExpressionResume on every access; the factory builds instances only when
 * DataLocation is non-null.
 */
using CodeBase.Expressions;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    internal class EventsRoutingVariable
    {
        public EventsRoutingVariable(ExpressionResume expressionResume, ICpuEventsRoutingBinding eventsRoutingBinding)
        {
            if (expressionResume == null) throw new System.ArgumentNullException(nameof(expressionResume));
            if (eventsRoutingBinding == null) throw new System.ArgumentNullException(nameof(eventsRoutingBinding));

            ExpressionResume = expressionResume;
            EventsRoutingBinding = eventsRoutingBinding;
        }

        public ExpressionResume ExpressionResume { get; }

        public ICpuEventsRoutingBinding EventsRoutingBinding { get; }

        public string VariableName => ExpressionResume.Text;

        public IDataLocation DataLocation => ExpressionResume.DataLocation;

        public int Area => DataLocation.Area;

        public bool IsBit => DataLocation.IsBitLocation;

        public override string ToString() => $"Variable: {VariableName}";
    }
}
