using System;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the EventsRouting has the valida data types for the input and output.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    class EventRoutingDataTypeVerifier : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// Gets a the full message of the given verification case.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets a the short message of the given verification case.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets a the severity of the given verification case.
        /// </summary>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the verification is case deny.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// The empty string is in the list, so an unset variable type passes. The DBP type is
        /// accepted with and without the library prefix.
        /// </summary>
        private readonly string[] _acceptedTypes = new[]
        {
            "BOOL", "BIT", "WORD", "DWORD", "LWORD", "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT", "REAL", "LREAL", "DBP", "LibDataTypes" + "." + "DBP", string.Empty
        };

        /// <summary>
        /// This method is responsible for the device verification.
        /// </summary>
        /// <param name="deviceBinding">The device binding that will be verified.</param>
        /// <returns>True if everything is ok or false caso exist some inconsistency.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Both locals are the same cast of one binding, so inputBinding and outputBinding
            // refer to the same object.
            CpuEventsRoutingBinding outputBinding = deviceBinding as CpuEventsRoutingBinding;
            CpuEventsRoutingBinding inputBinding = deviceBinding as CpuEventsRoutingBinding;

            // typeInput reads the output variable and typeOutput reads the input variable, but
            // both are checked against the same list, so the swap does not change the result.
            string typeInput = inputBinding?.OutputMappingVariable?.VariableType;
            string typeOutput = outputBinding?.InputMappingVariable?.VariableType;

            // verification of the variable types for input or output related to input and output types
            if (!_acceptedTypes.Contains(typeInput, StringComparer.OrdinalIgnoreCase) ||
                !_acceptedTypes.Contains(typeOutput, StringComparer.OrdinalIgnoreCase))
            {
                FullMessage = Strings.DataTypeVerifier_Message;
                ShortMessage = Strings.DataTypeVerifier_Message;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
