namespace Hadron.Bindings.Verifiers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using CodeBase;
    using CodeBase.DeviceBinding;
    using CodeBase.Mappings;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Defines a set of properties and methods that are required by a class which to mark a <see cref="InputMultiVariableVerifierAttribute"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class InputMultiVariableVerifierAttribute : Attribute, IMultipleMessagesVerifier
    {
        /// <summary>
        /// The error messages.
        /// </summary>
        private IEnumerator<InputMultiVariableVerifierAttribute> _errorMessages;

        /// <summary>
        /// Initializes a new instance of the <see cref="InputMultiVariableVerifierAttribute" /> class.
        /// </summary>
        /// <param name="firstMappingParameterId">The first mapping parameter identifier.</param>
        /// <param name="indexColumnOffset">The index column offset.</param>
        public InputMultiVariableVerifierAttribute(long firstMappingParameterId, short indexColumnOffset)
        {
            this.FirstMappingParameterId = firstMappingParameterId;
            this.IndexColumnOffset = indexColumnOffset;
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
        ///   <c>true</c> if this instance is denied save; otherwise, <c>false</c>.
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
        /// Performs validation for a class which to mark a <see cref="InputMultiVariableVerifierAttribute"/>.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>
        /// True if the validation is successful otherwise false.
        /// </returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The enumerator is lazy, so no message is built until MoveNext runs; calling MoveNext
            // here fetches the first error, which makes the result true only when there are no
            // errors at all.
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
            // Current is read even after MoveNext returns false; the null check below keeps the
            // last copied message in that case instead of clearing it.
            var moveNext = this._errorMessages.MoveNext();
            var currentErrorMessage = this._errorMessages.Current;

            if (currentErrorMessage != null)
            {
                // The caller reads the messages from this instance, so each yielded error is
                // copied onto it in turn.
                this.FullMessage = currentErrorMessage.FullMessage;
                this.ShortMessage = currentErrorMessage.ShortMessage;
                this.Severity = currentErrorMessage.Severity;
                this.Position = currentErrorMessage.Position;
                this.PositionOffset = currentErrorMessage.PositionOffset;
            }

            return moveNext;
        }

        /// <summary>
        /// Generates the error current messages.
        /// </summary>
        /// <param name="deviceBinding">The device binding.</param>
        /// <returns>The error message.</returns>
        private IEnumerable<InputMultiVariableVerifierAttribute> GenerateErrorMessages(IDeviceBinding deviceBinding)
        {
            // Both casts must succeed; any other binding type yields no messages and so passes.
            var parentBinding = deviceBinding as IDeviceIndexed;
            var appInfoBinding = deviceBinding as CpuEventsGroupingBinding;

            if (parentBinding != null && appInfoBinding != null)
            {
                foreach (var mappingVariable in appInfoBinding.InputsMappingVariables)
                {
                    var message = string.Empty;

                    // An ErrorText already on the variable takes priority over the type check, so
                    // only one message is produced for each variable.
                    if (!string.IsNullOrEmpty(mappingVariable.ErrorText))
                    {
                        message = mappingVariable.ErrorText;
                    }
                    else
                    {
                        // The names isBool and isBit are swapped against the strings they test;
                        // since only their combination is used, the result does not change.
                        bool isBool = mappingVariable.VariableType.Equals("BIT", StringComparison.OrdinalIgnoreCase);
                        bool isBit = mappingVariable.VariableType.Equals("BOOL", StringComparison.OrdinalIgnoreCase);
                        bool isDbpVariable = CommonCode.IsLibDataTypeDbpVariable(mappingVariable.AccessName);

                        // Any size above 1 fails even for BIT, BOOL or DBP types; a size of 1
                        // fails only when the type is none of the three.
                        if (mappingVariable.Size > 1 || (!isBool && !isBit && !isDbpVariable))
                        {
                            message = string.Format(CultureInfo.CurrentCulture, Hadron.Strings.InputVerifier_MultiDataType, mappingVariable.VariableName, "BIT", "BOOL", "DBP");
                        }
                    }

                    if (!string.IsNullOrEmpty(message))
                    {
                        // Each error is a new attribute built from the same constructor arguments,
                        // so it can be handed back through the enumerator.
                        var errorMessage = new InputMultiVariableVerifierAttribute(this.FirstMappingParameterId, this.IndexColumnOffset);
                        errorMessage.FullMessage = message;
                        errorMessage.ShortMessage = message;
                        errorMessage.Severity = Severity.Error;
                        // The editor row is the first mapping parameter id plus the binding index;
                        // for example, 1000 plus index 3 gives 1003, so every message from one
                        // binding points to the same row.
                        errorMessage.Position = this.FirstMappingParameterId + parentBinding.Index;
                        errorMessage.PositionOffset = this.IndexColumnOffset;
                        errorMessage.IsDeniedSave = false;
                        yield return errorMessage;
                    }
                }
            }
        }
    }
}
