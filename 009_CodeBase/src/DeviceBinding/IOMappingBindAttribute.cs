namespace CodeBase.DeviceBinding
{
    using System;

    /// <summary>
    /// IO-mapping bindings for source-code functions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class IOMappingBindAttribute : Attribute
    {      
        /// <summary>
        /// Initializes a new instance of the <see cref="IOMappingBindAttribute"/> class.
        /// </summary>
        /// <param name="firstId">Defines the first ID where the mapping should be searched.</param>
        /// <param name="searchRange">Defines the range for the mapping search.</param>
        public IOMappingBindAttribute(long firstId, long searchRange)
        {
            // The values are stored unchecked; a zero or negative range is not rejected here.
            this.FirstId = firstId;
            this.SearchRange = searchRange;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IOMappingBindAttribute"/> class from a
        /// channel kind whose (enumeration) value is the ID of its first channel.
        /// </summary>
        /// <param name="firstChannel">The channel kind where the mapping is searched from.</param>
        /// <param name="searchRange">Defines the range for the mapping search.</param>
        public IOMappingBindAttribute(object firstChannel, long searchRange)
            : this(Convert.ToInt64(firstChannel, System.Globalization.CultureInfo.InvariantCulture), searchRange)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IOMappingBindAttribute"/> class that
        /// searches from the first channel of one kind to the first channel of another.
        /// </summary>
        public IOMappingBindAttribute(object firstChannel, object lastChannel)
            : this(Convert.ToInt64(firstChannel, System.Globalization.CultureInfo.InvariantCulture), Convert.ToInt64(lastChannel, System.Globalization.CultureInfo.InvariantCulture) - Convert.ToInt64(firstChannel, System.Globalization.CultureInfo.InvariantCulture))
        {
        }

        /// <summary>
        /// Gets the first search ID.
        /// </summary>
        /// <value>
        /// The first ID.
        /// </value>
        public long FirstId { get; private set; }

        /// <summary>
        /// Gets the search range.
        /// </summary>
        /// <value>The search range.</value>
        public long SearchRange { get; private set; }
    }
}
