/*
 * Checks a project's events routing settings for a binding whose input variable occupies the same
 * memory as any binding's output, and reports an error on the input's binding. Verify loads the
 * bindings through the adapter, resolves every input and output name into a variable with a data
 * location, and sorts the outputs by location. An input at exactly an output's location is found
 * by binary search; any other input is tested against every output for area, byte-range and bit
 * overlap in AreVariablesCrossed. Output ranges are built lazily and cached per output for the
 * run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Expressions;
using Hadron.Bindings;
using Utility;
using Utility.Linq;

namespace Hadron.ProjectConstraintsVerifiers.EventsRountingCrossSetting
{
    public class EventsRountingCrossSettingVerifier
    {
        private readonly IDeviceAdapter adapter;
        private readonly int projectHandle;

        public EventsRountingCrossSettingVerifier(int projectHandle, IDeviceAdapter adapter)
        {
            // Without an adapter the verifier can neither load bindings nor report errors, so null
            // is refused here.
            if (adapter == null) throw new ArgumentNullException(nameof(adapter));

            this.projectHandle = projectHandle;
            this.adapter = adapter;
        }

        /// <summary>
        /// Builds the adapter for the events routing binding type, the same type the events routing
        /// page edits.
        /// </summary>
        public EventsRountingCrossSettingVerifier(int projectHandle) : this(projectHandle, CreateAdapter())
        {
        }

        internal static Range CreateRange(EventsRoutingVariable eventsRoutingVariable) => new Range(eventsRoutingVariable.DataLocation.Offset, eventsRoutingVariable.ExpressionResume.Size);

        private static IDeviceAdapter CreateAdapter() => new DeviceAdapter(typeof(CpuEventsRoutingBinding));

        public ICpuEventsRoutingBinding[] GetEventsRoutingBindings()
        {
            // OfType drops any loaded device that does not implement ICpuEventsRoutingBinding.
            return adapter
                .LoadDevices(projectHandle, false, true)
                .OfType<ICpuEventsRoutingBinding>()
                .ToArray();
        }

        public void Verify()
        {
            ICpuEventsRoutingBinding[] eventsRoutingBindings = GetEventsRoutingBindings();
            // With no bindings there is nothing to compare, so the expression factory is never
            // created.
            if (eventsRoutingBindings.Length == 0)
                return;

            EventsRoutingVariableComparerByDataLocation comparer = new EventsRoutingVariableComparerByDataLocation();
            ExpressionResumeFactory expressionFactory = new ExpressionResumeFactory(projectHandle);

            // Left lazy: each input is resolved only when the loop below reaches it, and the
            // sequence is enumerated once.
            IEnumerable<EventsRoutingVariable> inputEventsRoutingVariables = SelectEventRoutingVariable(true, expressionFactory, eventsRoutingBindings);
            // Outputs are sorted with the same comparer BinarySearch uses below; a different
            // ordering would make the search miss exact matches.
            List<EventsRoutingVariable> outputEventsRoutingVariables = SelectEventRoutingVariable(false, expressionFactory, eventsRoutingBindings)
                                                                      .OrderBy(comparer)
                                                                      .ToList();

            // A null entry means that output's range is not yet built, so GetRange builds each
            // range at most once however many inputs test it.
            Range[] outputRanges = new Range[outputEventsRoutingVariables.Count];

            foreach (EventsRoutingVariable input in inputEventsRoutingVariables)
            {
                ICpuEventsRoutingBinding eventsRoutingBinding = input.EventsRoutingBinding;

                // A non-negative index means some output sits at exactly the input's data
                // location; with several such outputs BinarySearch returns one of them, and only
                // that one is reported.
                int originalOutputIndex = outputEventsRoutingVariables.BinarySearch(input, comparer);

                if (originalOutputIndex >= 0) // report error related to same location
                {
                    EventsRoutingVariable originalOutput = outputEventsRoutingVariables[originalOutputIndex];
                    NotifyError(eventsRoutingBinding, originalOutput);
                }
                else // may overlap any output
                {
                    // Every output is tested for overlap, since an output before or after the
                    // insertion point may share bytes with the input.
                    for (int index = 0; index < outputEventsRoutingVariables.Count; index++)
                    {
                        EventsRoutingVariable originalOutput = outputEventsRoutingVariables[index];
                        Range originalOutputRange = GetRange(index);
                        VerifyAndNotifyError(eventsRoutingBinding, input, originalOutput, originalOutputRange);
                    }
                }
            }

            Range GetRange(int index)
            {
                Range value = outputRanges[index];
                if (value == null)
                {
                    EventsRoutingVariable eventsRoutingVariable = outputEventsRoutingVariables[index];
                    outputRanges[index] = value = CreateRange(eventsRoutingVariable);
                }

                return value;
            }
        }

        internal bool AreVariablesCrossed(EventsRoutingVariable input, EventsRoutingVariable output, Range outputRange)
        {
            // Variables in different memory areas never cross, even at equal offsets.
            if (input.Area != output.Area)
                return false;

            Range inputRange = CreateRange(input);

            if (!inputRange.Intersects(outputRange))
                return false;

            // If either side is not a bit location, any range overlap counts as a cross.
            if (!input.IsBit || !output.IsBit)
                return true;

            // Both are bits in intersecting ranges, so they cross only on the same bit number; bit
            // 3 and bit 5 at the same offset do not.
            byte inputBitNr = input.DataLocation.BitNr;
            byte outputBitNr = output.DataLocation.BitNr;

            return inputBitNr == outputBitNr;
        }

        private IEnumerable<EventsRoutingVariable> SelectEventRoutingVariable(bool isInput, ExpressionResumeFactory factory, IEnumerable<ICpuEventsRoutingBinding> eventstRoutingBinds)
        {
            EventsRoutingVariableFactory variableFactory = new EventsRoutingVariableFactory(isInput, factory);

            IEnumerable<EventsRoutingVariable> queryEventsRoutingVariables =
                eventstRoutingBinds
                    .Where(binding => !adapter.Verifier(binding, false))
                    .Select(binding => variableFactory.Create(binding))
                    .WhereIsNotNull();

            return queryEventsRoutingVariables;
        }

        private void VerifyAndNotifyError(ICpuEventsRoutingBinding eventsRoutingBinding, EventsRoutingVariable input, EventsRoutingVariable output, Range outputRange)
        {
            if (AreVariablesCrossed(input, output, outputRange))
            {
                NotifyError(eventsRoutingBinding, output);
            }
        }

        private void NotifyError(ICpuEventsRoutingBinding eventsRoutingBinding, EventsRoutingVariable originalOutput)
        {
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            // This local holds the binding's input variable text; it is compared
            // case-insensitively with the output's name, so Flag and flag select the same-name
            // message.
            string outputVariableName = eventsRoutingBinding.InputVariableName;
            string originalOutputVariableName = originalOutput.VariableName;

            string errorMessage = comparer.Equals(outputVariableName, originalOutputVariableName)
                ? Strings.EventRountingCrossSettingVerifier_ErrorMessageSameVariableName
                : Strings.EventRountingCrossSettingVerifier_ErrorMessageDiffVariableName;

            // The error is attached to the InputVariableName property of the crossing binding,
            // with the output's name passed first and the input's name second as message
            // arguments.
            adapter.NotifyError(eventsRoutingBinding, nameof(ICpuEventsRoutingBinding.InputVariableName), errorMessage, originalOutputVariableName, outputVariableName);
        }
    }
}
