namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="RepeatedInputVariableVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class RepeatedInputVariableVerifierAttribute : Attribute, IMultipleMessagesVerifier
    {
        /// <summary>
        /// The error messages.
        /// </summary>
        private IEnumerator<RepeatedInputVariableVerifierAttribute> _errorMessages;

        /// <summary>
        /// Initializes a new instance of the <see cref="RepeatedInputVariableVerifierAttribute" /> class.
        /// </summary>
        /// <param name="firstMappingParameterId">The first mapping parameter identifier.</param>
        /// <param name="indexColumnOffset">The index column offset.</param>
        /// <param name="mappingType">Type of the mapping.</param>
        public RepeatedInputVariableVerifierAttribute(long firstMappingParameterId, short indexColumnOffset, Type mappingType)
        {
            this.FirstMappingParameterId = firstMappingParameterId;
            this.IndexColumnOffset = indexColumnOffset;
            this.MappingType = mappingType;
        }

        /// <summary>
        /// Gets the first mapping parameter identifier.
        /// </summary>
        /// <value>
        /// The first mapping parameter identifier.
        /// </value>
        public long FirstMappingParameterId { get; private set; }

        /// <summary>
        /// Gets the index column offset.
        /// </summary>
        /// <value>
        /// The index column offset.
        /// </value>
        public short IndexColumnOffset { get; private set; }

        /// <summary>
        /// Gets the type of the mapping.
        /// </summary>
        /// <value>
        /// The type of the mapping.
        /// </value>
        public Type MappingType { get; private set; }

        /// <summary>
        /// Gets the full message.
        /// </summary>
        /// <value>
        /// The full message.
        /// </value>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        /// <value>
        /// The short message.
        /// </value>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>
        /// The severity.
        /// </value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is denied save.
        /// </summary>
        /// <value>
        /// True if it is denied save, otherwise false.
        /// </value>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Gets the position in editor.
        /// </summary>
        /// <value>
        /// The position in editor.
        /// </value>
        public long Position { get; private set; }

        /// <summary>
        /// Gets the position offset.
        /// </summary>
        /// <value>
        /// The position offset.
        /// </value>
        public short PositionOffset { get; private set; }

        /// <summary>
        /// Performs validation for a class which to mark a <see cref="RepeatedInputVariableVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The enumerator is lazy; this first MoveNext runs the full collection pass and
            // returns true only when no name is repeated.
            this._errorMessages = this.GenerateErrorMessages(deviceBinding).GetEnumerator();
            return !this.MoveNext();
        }

        /// <summary>
        /// Moves to the next error message.
        /// </summary>
        /// <returns>
        /// False if it is already at the end of the enumeration, otherwise true.
        /// </returns>
        public bool MoveNext()
        {
            // After the last message, Current may be null, so the previous message is left in
            // place.
            var moveNext = this._errorMessages.MoveNext();
            var currentErrorMessage = this._errorMessages.Current;

            if (currentErrorMessage != null)
            {
                this.FullMessage = currentErrorMessage.FullMessage;
                this.ShortMessage = currentErrorMessage.ShortMessage;
                this.Severity = currentErrorMessage.Severity;
                this.Position = currentErrorMessage.Position;
                this.PositionOffset = currentErrorMessage.PositionOffset;
            }

            return moveNext;
        }

        /// <summary>
        /// Generates error messages.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// Returns a collection of <see cref="RepeatedInputVariableVerifierAttribute" />.
        /// </returns>
        private IEnumerable<RepeatedInputVariableVerifierAttribute> GenerateErrorMessages(IDeviceBinding deviceBinding)
        {
            var adapter = new DeviceAdapter();
            // The adapter loads only bindings of MappingType, and they are cast to
            // CpuEventsGroupingBinding below.
            adapter.AddDeviceBindType(new Type[] { this.MappingType });

            List<string> variableAccessNameList = new List<string>();
            List<int> indexList = new List<int>();

            foreach (var deviceBindingItem in adapter.LoadDevices(deviceBinding.MetaObject))
            {
                var cpuInformationBinding = deviceBindingItem as CpuEventsGroupingBinding;

                if (cpuInformationBinding != null)
                {
                    foreach (var mapping in cpuInformationBinding.InputsMappingVariables)
                    {
                        // Variables that already have an ErrorText are left out, so they are never
                        // reported as duplicates.
                        if (string.IsNullOrEmpty(mapping.ErrorText))
                        {
                            variableAccessNameList.Add(mapping.AccessName);
                            // indexList is kept parallel to variableAccessNameList, and both are
                            // built from the same loop, so an entry at the same position belongs
                            // to the same variable.
                            indexList.Add(cpuInformationBinding.Index);
                        }
                    }
                }
            }

            // Skip(1) keeps the second and later copies of each name and Distinct removes the
            // repeats, so ["a","b","a","a"] becomes ["a"]; each repeated name gives one message.
            var result = variableAccessNameList.GroupBy(x => x).SelectMany(a => a.Skip(1)).ToList().Distinct();
            foreach (string item in result)
            {
                var message = string.Format(CultureInfo.InvariantCulture, Strings.RepeatedInputVariableVerifier_Message, item);
                RepeatedInputVariableVerifierAttribute rep = new RepeatedInputVariableVerifierAttribute(this.FirstMappingParameterId, this.IndexColumnOffset, this.MappingType)
                {
                    FullMessage = message,
                    ShortMessage = message,
                    Severity = Severity.Error,
                    Position = this.FirstMappingParameterId + indexList[variableAccessNameList.IndexOf(item)],
                    PositionOffset = this.IndexColumnOffset,
                    IsDeniedSave = false
                };

                yield return rep;
            }
        }
    }
}
