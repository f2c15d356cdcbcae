namespace CodeBase.DeviceBinding
{
    using System;

    /// <summary>
    /// The device attribute for the analysis of connector parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Indicates whether the parameter ID is defined.
        /// </summary>
        /// <value>
        /// True if the parameter ID is defined, or false.
        /// </value>
        public bool HasParameterId { get; private set; }

        /// <summary>
        /// Gets or sets the parameter ID.
        /// </summary>
        /// <value>
        /// The parameter ID.
        /// </value>
        public long ParameterId
        {
            get
            {
                return this._parameterId;
            }

            set
            {
                this._parameterId = value;
                // The flag lets a set value of -1 be told apart from an unset one, since -1 is
                // also the field default.
                this.HasParameterId = true;
            }
        }

        /// <summary>
        /// Gets or sets the sub element name for bit-structure-parameter.
        /// </summary>
        public string ParameterSubElementName { get; set; }

        /// <summary>
        /// Indicates whether the group ID is defined.
        /// </summary>
        /// <value>
        /// True if the group ID is defined, or false.
        /// </value>
        public bool HasGroupId { get; private set; }

        /// <summary>
        /// Gets or sets the group ID.
        /// </summary>
        /// <value>
        /// The group ID.
        /// </value>
        public int GroupId
        {
            get
            {
                return this._groupId;
            }

            set
            {
                this._groupId = value;
                // Set by the setter so an explicit group ID is distinguishable from the default
                // -1.
                this.HasGroupId = true;
            }
        }

        /// <summary>
        /// Gets or sets the base type of parameter.
        /// </summary>
        /// <value>
        /// The type of value.
        /// </value>
        public string BaseType { get; set; }

        /// <summary>
        /// The ID of the parameter.
        /// </summary>
        private long _parameterId = -1;

        /// <summary>
        /// The ID of the group.
        /// </summary>
        private int _groupId = -1;
    }
}
