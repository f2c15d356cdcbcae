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
