namespace CodeBase.Mappings.Verifiers
{
    using System;
    using System.Globalization;
    using System.Reflection;

    using PELTELOR.ElreVia.Core.Messages;

    using CodeBase.DeviceBinding;

    /// <summary>
    /// Provides a class to allow verification on variable name and a given mapping variable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class QualityVerifierAttribute : Attribute, IDeviceVerifier, IPropertyVerifier
    {
        /// <summary>
        /// Reference to the current property info.
        /// </summary>
        private PropertyInfo _propertyInfo;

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
        public Severity Severity { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is denied save.
        /// </summary>
        public bool IsDeniedSave { get; private set; }

        /// <summary>
        /// Process the verification.
        /// </summary>
        /// <param name="deviceBinding">Device binding intance.</param>
        /// <returns>Returns true when there is no error.</returns>
        public bool Verifier(IDeviceBinding deviceBinding)
        {
            if (this._propertyInfo != null)
            {
                MappingVariable qualityMappingVariable = MappingVariableNameVerifierAttribute.GetMappingVariable(deviceBinding, this._propertyInfo);
                IMappingVariable mappingVariable = deviceBinding as IMappingVariable;

                // An empty quality variable name means no quality is mapped, which is accepted.
                if (qualityMappingVariable == null || string.IsNullOrEmpty(qualityMappingVariable.VariableName))
                {
                    return true;
                }

                // Type and size are checked only when neither variable already has an error, so
                // each problem is reported once.
                if (string.IsNullOrEmpty(mappingVariable.MappingVariable.ErrorText) && string.IsNullOrEmpty(qualityMappingVariable.ErrorText))
                {
                    // A quality variable of the library data type must have the same size as the
                    // main mapping variable; any other type is reported as not QUALITY.
                    if (CommonCode.IsLibDataTypeQualityVariable(qualityMappingVariable.AccessName))
                    {
                        if (!qualityMappingVariable.Size.Equals(mappingVariable.MappingVariable.Size))
                        {
                            this.FullMessage = Strings.QualityVerifier_SizeFullMesssage;
                            this.ShortMessage = Strings.QualityVerifier_SizeShortMesssage;
                            this.Severity = Severity.Warning;
                            this.IsDeniedSave = false;
                            return false;
                        }
                    }
                    else
                    {
                        this.FullMessage = string.Format(CultureInfo.InvariantCulture, Strings.QualityVerifier_TypeFullMesssage, "QUALITY");
                        this.ShortMessage = string.Format(CultureInfo.InvariantCulture, Strings.QualityVerifier_TypeShortMesssage, "QUALITY");
                        this.Severity = Severity.Warning;
                        this.IsDeniedSave = false;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the property info to the current attribute.
        /// </summary>
        /// <param name="propertyInfo">Property Info to set.</param>
        public void SetPropertyInfo(PropertyInfo propertyInfo)
        {
            this._propertyInfo = propertyInfo;
        }
    }
}
