using System;
using System.Globalization;
using System.Reflection;
using CodeBase.DeviceBinding;
using CodeBase.Mappings;
using CodeBase.Mappings.Verifiers;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// Class that verifies if the variable does not have array dimensions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class Iec61850MappingNotArrayVerifierAttribute : Attribute, IPropertyVerifier, IDeviceVerifier
    {
        private PropertyInfo _propertyInfo;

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

        /// <inheritdoc />
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // The variable is found through the property info given in SetPropertyInfo, so that
            // call must come before Verifier.
            MappingVariable mappingVariable =
                MappingVariableNameVerifierAttribute.GetMappingVariable(
                    deviceBinding as Iec61850ServerMappingBinding, this._propertyInfo);

            // Caso a variavel seja array
            if (mappingVariable.Dimension > 0)
            {
                string messageError =
                    string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.Iec61850MappingNotArrayVerifierAttribute_CanNotBeArray,
                        mappingVariable.VariableName);

                this.FullMessage = messageError;
                this.ShortMessage = messageError;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }

        /// <inheritdoc />
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            // This stores which property the attribute sits on, so Verifier checks the mapping
            // variable behind that property.
            this._propertyInfo = propertyInfo;
        }
    }
}
