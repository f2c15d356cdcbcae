using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.Messages;
using CodeBase.Mappings;
using CodeBase.DeviceBinding;
using CodeBase.Messages;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// Represents an attribute to signal that device bindings' properties can not be constant, and have to be linked to the device resource.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ConstantVerifierAttribute : Attribute, IDeviceVerifier
    {
        /// <summary>
        /// One facade instance is created per attribute and re-pointed at each binding checked, so
        /// calls must not overlap.
        /// </summary>
        private readonly IConstantMappingFacade _mapping;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ConstantVerifierAttribute"/> class.
        /// </summary>
        /// <param name="mappintFacadeType">The type of the mapping.</param>
        public ConstantVerifierAttribute(Type mappintFacadeType)
        {
            if (mappintFacadeType == null)
            {
                throw new ArgumentNullException("mappintFacadeType");
            }
            // Checked up front so a wrong type gives a clear argument error here and not an
            // invalid cast below.
            if (!typeof(IConstantMappingFacade).IsAssignableFrom(mappintFacadeType))
            {
                throw new ArgumentException(@"Must implement interface 'IConstantMappingFacade'", "mappintFacadeType");
            }
            // The facade type needs a public parameterless constructor, or Activator throws.
            _mapping = (IConstantMappingFacade)Activator.CreateInstance(mappintFacadeType);
        }
        
        /// <summary>
        /// Gets the full message.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the short message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets the value of flag that define whether is to deny the tool to save the current project.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Executes the verification.
        /// </summary>
        /// <param name="deviceBinding">The device binding instance.</param>
        /// <returns>The verification result.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            _mapping.SetDeviceBinding(deviceBinding);
            // Only non-replaced constants fail, and only when the facade does not accept
            // constants.
            if (_mapping.MappingVariable.IsConstant(VarConstant.NonReplacedConstant) && !_mapping.IsAcceptConstant)
            {
                FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_FullMessage, _mapping.ValueVariable, _mapping.ObjectTypeName, _mapping.ObjectType);
                // The value argument is null so the short text leaves out the variable value;
                // placeholders keep the same order as the full text.
                ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.ConstantVerifier_ShortMessage, null, _mapping.ObjectTypeName, _mapping.ObjectType);
                Severity = Severity.Error;
                // The message properties are set only on failure, so after a later pass they still
                // hold the previous failure's text.
                return false;
            }
            return true;
        }
    }
}
