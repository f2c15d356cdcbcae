using System;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// The attribute to decorate a device binding property.
    /// This property will be initialized with the ELREVIA parameter value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterBindAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterBindAttribute"/> class.
        /// </summary>
        /// <param name="parameterId">The parameter identification.</param>
        /// <param name="subElementName">The parameter sub-element name.</param>
        public ParameterBindAttribute(long parameterId, string subElementName)
            : this(subElementName)
        {
            Id = parameterId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterBindAttribute"/> class.
        /// </summary>
        /// <param name="parameterId">The parameter identification.</param>
        /// <param name="subElementName">The parameter sub-element name.</param>
        /// <param name="groupId">The parameter group identification.</param>
        public ParameterBindAttribute(long parameterId, string subElementName, int groupId)
            : this(parameterId, subElementName)
        {
            GroupId = groupId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterBindAttribute"/> class.
        /// </summary>
        /// <param name="parameterId">The parameter identification.</param>
        public ParameterBindAttribute(long parameterId)
            : this(parameterId, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterBindAttribute"/> class.
        /// </summary>
        /// <param name="parameterId">The parameter identification.</param>
        /// <param name="groupId">The parameter group identification.</param>
        public ParameterBindAttribute(long parameterId, int groupId)
            : this(parameterId, null)
        {
            GroupId = groupId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterBindAttribute"/> class.
        /// </summary>
        /// <param name="subElementName">The parameter sub-element name.</param>
        public ParameterBindAttribute(string subElementName)
        {
            SubElementName = subElementName;
        }

        /// <summary>
        /// Gets the parameter identification value.
        /// This property will be used when the parameter identification will not be defined by an array value.
        /// </summary>
        public long? Id { get; private set; }

        /// <summary>
        /// Gets the sub-element name who will be used when this property has references, for example: StructVar.Object.Value.
        /// </summary>
        public string SubElementName { get; private set; }

        /// <summary>
        /// Gets the group identification value.
        /// This value it is used to identify and parameter that belong to group.
        /// </summary>
        public int? GroupId { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether will be ignored the default validation defined in the method IsValidValueOrDefault.
        /// </summary>
        public bool IgnoreDefaultVerifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the current parameter binding (that has the ignore this option defined) should be ignored
        /// when the parameter will read or write.
        /// </summary>
        public bool IgnoreWhenNonExistent { get; set; }
    }
}
