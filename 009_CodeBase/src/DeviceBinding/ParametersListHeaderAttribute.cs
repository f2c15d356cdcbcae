using System;

namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// The attribute to decorate an device binding class, it is used to define the parameter index by a parameter list.
    /// A parameter list is a list of parameters that provides the header with the information to range the parameter list by a pattern
    /// and with a unique setting define the parameter indexes by server discovered devices.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ParametersListHeaderAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ParametersListHeaderAttribute"/> class.
        /// </summary>
        /// <param name="headerId"> The header identification of the parameter list.</param>
        public ParametersListHeaderAttribute(long headerId)
        {
            HeaderId = headerId;
        }

        /// <summary>
        /// Gets the header identification of the parameter list.
        /// </summary>
        public long HeaderId { get; private set; }
    }
}
