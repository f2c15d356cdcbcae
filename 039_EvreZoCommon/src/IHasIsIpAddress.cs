using PELTELOR.ElreVia.Core.Components;

namespace EvreZo.Common
{
    /// <summary>
    /// Defines the concept that an object is defined as an Ip Address type.
    /// ValueString will always return the value of an IP Address Formatted in an order that makes sense to the end user.
    /// </summary>
    [ReleasedInterface]
    public interface IHasIsIpAddress
    {
        /// <summary>
        /// Gets a value indicating whether this instance is an ip address.
        /// </summary>
        /// <value><c>true</c> if this instance is ip address; otherwise, <c>false</c>.</value>
        bool IsIpAddress { get;}
    }
}
