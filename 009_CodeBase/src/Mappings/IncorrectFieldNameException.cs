using System;
using System.Runtime.Serialization;

namespace CodeBase.Mappings
{
    /// <summary>
    /// This exception is thrown when a field is not found in a specific <see cref="IBaseMapping"/>.
    /// </summary>
    [Serializable]
    public class IncorrectFieldNameException : Exception
    {
        /// <summary>
        /// The four constructors follow the standard exception pattern, so callers and
        /// serialization can build it in the usual ways.
        /// </summary>
        public IncorrectFieldNameException()
        {
        }

        public IncorrectFieldNameException(string message)
            : base(message)
        {
        }

        public IncorrectFieldNameException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// This constructor is needed for [Serializable] to work, because it rebuilds the exception
        /// when it is deserialized.
        /// </summary>
        protected IncorrectFieldNameException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
