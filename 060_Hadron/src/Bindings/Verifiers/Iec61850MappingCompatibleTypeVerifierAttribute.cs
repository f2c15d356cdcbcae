using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Messages;

namespace Hadron.Bindings.Verifiers
{
    /// <summary>
    /// Class that verifies if the types of the variables are compatible. Different IEC variable types (from IEC server native
    /// library) need different sources in ElreVia, if the types are not accordingly it generates an error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class Iec61850MappingCompatibleTypeVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// This holds the offset of the property this attribute sits on. It decides which of the
        /// checks below this instance runs.
        /// </summary>
        private short _propertyId;

        /// <summary>
        /// Initializes a new instance of the <see cref="Iec61850MappingCompatibleTypeVerifierAttribute"/> class.
        /// </summary>
        /// <param name="propertyId">Property that should be verified.</param>
        public Iec61850MappingCompatibleTypeVerifierAttribute(short propertyId)
        {
            this._propertyId = propertyId;
        }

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
        /// This method is responsible for the device verification.
        /// </summary>
        /// <param name="deviceBinding">The device binding that will be verified.</param>
        /// <returns>True if everything is ok or false caso exist some inconsistency.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            // Both variables are read on every call, whichever property the attribute is on. The
            // pair is checked only when both are usable.
            string messageError = null;

            Iec61850ServerMappingBinding serverMappingBinding = deviceBinding as Iec61850ServerMappingBinding;
            string iecVariableName = serverMappingBinding.Iec61850MappingVariable.AccessName;
            string iecVariableType = serverMappingBinding.Iec61850MappingVariable.VariableType;
            bool isIecVariableValid =
               !string.IsNullOrWhiteSpace(iecVariableName) &&
               string.IsNullOrWhiteSpace(serverMappingBinding.Iec61850MappingVariable.ErrorText);

            string originVariableName = serverMappingBinding.OriginMappingVariable.AccessName;
            string originVariableType = serverMappingBinding.OriginMappingVariable.VariableType;
            bool isOriginVariableValid =
                  !string.IsNullOrWhiteSpace(originVariableName) &&
                  string.IsNullOrWhiteSpace(serverMappingBinding.OriginMappingVariable.ErrorText);

            // both variables need to be valid to do the comparison
            if (!isIecVariableValid || !isOriginVariableValid)
            {
                return true;
            }

            // The names are crossed over. When the attribute is on OriginVariable,
            // hasIecVariableProperty is true, and when it is on Iec61850Variable,
            // hasOriginonProperty is true.
            bool hasIecVariableProperty = this._propertyId == Iec61850ServerMappingBinding.OriginVariableNameOffSet;
            bool isOriginVariableTypeValid = TypesVerifier.IsOriginTypeValid(originVariableType);
            bool hasOriginonProperty = this._propertyId == Iec61850ServerMappingBinding.IecVariableNameOffSet;
            bool isCompatible = TypesVerifier.IsCompatibleType(iecVariableType, originVariableType);

            // verifies if the origin variable type is valid
            if (hasIecVariableProperty && !isOriginVariableTypeValid)
            {
                messageError = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.MappingVerifier_OriginTypeInvalid,
                    serverMappingBinding.OriginMappingVariable.VariableName,
                    originVariableType);
            }
            else if (hasOriginonProperty && isOriginVariableTypeValid && !isCompatible)
            {
                // verifies if the IEC variable is compatible with the origin variable
                messageError = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.MappingVerifier_IncompatibleType,
                    iecVariableType,
                    originVariableType);
            }
            else if (hasOriginonProperty && !_validAttributes.IsMatch(iecVariableName))
            {
                // verifies if the IEC variable is valid
                var lastName = iecVariableName.Split('.').LastOrDefault();
                messageError = string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.MappingsVerifier_InvalidAttributeMessage,
                    lastName);
            }

            if (messageError != null)
            {
                this.FullMessage = messageError;
                this.ShortMessage = messageError;
                this.Severity = Severity.Error;
                this.IsDeniedSave = false;
                return false;
            }

            return true;
        }

        [SuppressMessage(
            "Microsoft.StyleCop.CSharp.NamingRules",
            "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter",
            Justification = "TODO: Fix and remove this when possible.")]
        private static readonly Regex _validAttributes = new Regex(
            @".+?\.(stVal|cnt|general|PhsA|PhsB|PhsC|neut|dirPhsA|dirPhsB|dirPhsC|dirNeut|f|posVal|transInd)$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private class TypesVerifier
        {
            private TypesVerifier()
            {
            }

            /// <summary>
            /// Verifies if the IEC variable type is compatible whit the origin variable type.
            /// </summary>
            /// <param name="iecVariableType">Variable type of IEC local variable.</param>
            /// <param name="originVariableType">Variable type of external variable.</param>
            /// <returns>True if the IEC variable type matches the data point type.</returns>
            [SuppressMessage(
                "Microsoft.StyleCop.CSharp.NamingRules",
                "SA1305:FieldNamesMustNotUseHungarianNotation",
                Justification = "TODO: Fix and remove this when possible.")]
            public static bool IsCompatibleType(string iecVariableType, string originVariableType)
            {
                // Only the origin type is upper-cased. The IEC type is compared exactly against
                // the listed values, so case matters on that side.
                string dataPointType = originVariableType.ToUpperInvariant();

                // For example, origin "uint" becomes "UINT" and accepts the IEC types DINT, UDINT
                // or REAL, but not UINT.
                if (_validTypes.ContainsKey(dataPointType) &&
                    _validTypes[dataPointType].Contains(iecVariableType))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Verifies if the origin  variable type is valid.
            /// </summary>
            /// <param name="originVariableType">Variable type of external variable.</param>
            /// <returns>True if the origin variable type matches the data point type.</returns>
            public static bool IsOriginTypeValid(string originVariableType)
            {
                // An origin type is valid only if it is a key in the table, so a type not listed
                // there is rejected before compatibility is checked.
                return _validTypes.ContainsKey(originVariableType.ToUpperInvariant());
            }

            /// <summary>
            /// This method create a dictionary with the valid origin variable types (data point) as key and
            /// the valid types accordingly to the IEC types in the library IecServerXtorm as value.
            /// </summary>
            /// <returns>Dictionary from valid types.</returns>
            private static IDictionary<string, string[]> CreateValidTypes()
            {
                /* This dictionary is created with upper case, because the ElreVia is not Case Sensitive and
                 * LibDataTypes is the same as LibDatatypes. To avoid errors the characters are going to be
                 * upper case.
                 */
                const string DBP = "LibDataTypes.DBP";
                // Keys are stored in upper case so they match the upper-cased origin type. For
                // example, "LibDatatypes.dbp" matches the DBP key.
                string libraryDBP = DBP.ToUpperInvariant();

                return new Dictionary<string, string[]>
                    {
                        { "BIT", new[] { "BOOL" } },
                        { "BOOL", new[] { "BOOL", "INT" } },
                        { "SINT", new[] { "SINT" } },
                        { "INT", new[] { "INT", "DINT", "REAL" } },
                        { "DINT", new[] { "DINT", "REAL", "IEC61850ServerXtorm.TYIEC61850_AT_INT32" } },
                        { "USINT", new[] { "USINT" } },
                        { "UINT", new[] { "DINT", "UDINT", "REAL" } },
                        { "UDINT", new[] { "UDINT", "REAL" } },
                        { "REAL", new[] { "REAL" } },
                        { libraryDBP, new[] { "INT" } },
                    };
            }

            /// <summary>
            /// This field is built once, when the class is first used. Since it is declared last,
            /// CreateValidTypes must not read any static field declared before it that depends on
            /// it.
            /// </summary>
            [SuppressMessage(
                "Microsoft.StyleCop.CSharp.NamingRules",
                "SA1311:StaticReadonlyFieldsMustBeginWithUpperCaseLetter",
                Justification = "TODO: Fix and remove this when possible.")]
            private static readonly IDictionary<string, string[]> _validTypes = CreateValidTypes();
        }
    }
}
