using System;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// This class verifies if the EventsRouting has the same data types for the input and output.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EventRoutingSameTypeVerifierAttribute : Attribute, IDeviceVerifier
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

        private string GetVariableType(CodeBase.Mappings.MappingVariable mappingVariable)
        {
            var type = mappingVariable.VariableType;
            // Only BIT is rewritten. Every other type is compared as it is, with case kept.
            switch (mappingVariable.VariableType)
            {
                //BIT is treated as BOOL
                case "BIT":
                    type = "BOOL";
                    break;
            }

            return type;
        }

        /// <summary>
        /// This method is responsible for the device verification.
        /// </summary>
        /// <param name="deviceBinding">The device binding that will be verified.</param>
        /// <returns>True if everything is ok or false caso exist some inconsistency.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Bindings that are not events-routing bindings are skipped and pass. The other
            // verifiers in this set cast directly and do not do this.
            if (!(deviceBinding is CpuEventsRoutingBinding b))
            {
                return true;
            }

            string inputType = GetVariableType(b.InputMappingVariable);
            string outputType = GetVariableType(b.OutputMappingVariable);

            // This is an ordinal comparison, so "int" and "INT" count as different. BIT and BOOL
            // count as equal.
            if (inputType != outputType)
            {
                string message = Strings.EventRoutingSameTypeVerifierAttribute_Message;
                FullMessage = message;
                ShortMessage = message;
                Severity = Severity.Error;
                IsDeniedSave = false;
                return false;
            }

            return true;
        }
    }
}
