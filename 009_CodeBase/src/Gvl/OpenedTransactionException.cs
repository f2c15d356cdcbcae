/*
 * Declares a serializable exception type with no extra members; each constructor forwards to the
 * matching Exception constructor, so only its type tells it apart.
 */
using System;
using System.Runtime.Serialization;

namespace CodeBase.Gvl
{
    [Serializable]
    public class OpenedTransactionException : Exception
    {
        public OpenedTransactionException()
        {
        }

        public OpenedTransactionException(string message)
            : base(message)
        {
        }

        public OpenedTransactionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Lets deserialization rebuild the message and inner exception through the base class.
        /// </summary>
        protected OpenedTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
