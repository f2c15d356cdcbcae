namespace Protocols.PreventModification
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Exception used when an object's modification is prevented.
    /// </summary>
    [Serializable]
    public class PreventObjectModificationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreventObjectModificationException"/> class.
        /// </summary>
        public PreventObjectModificationException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreventObjectModificationException"/> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        public PreventObjectModificationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreventObjectModificationException"/> class.
        /// </summary>
        /// <param name="message">Error message.</param>
        /// <param name="innerException">Inner exception.</param>
        public PreventObjectModificationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PreventObjectModificationException"/> class.
        /// </summary>
        /// <param name="info">Serialization info.</param>
        /// <param name="context">Streaming context.</param>
        protected PreventObjectModificationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
