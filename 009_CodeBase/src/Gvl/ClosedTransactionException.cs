/*
 * Declares a serializable exception type that adds no state of its own, passing the message and
 * inner exception straight to Exception so callers can catch it by type.
 */
using System;
using System.Runtime.Serialization;

namespace CodeBase.Gvl
{
    [Serializable]
    public class ClosedTransactionException : Exception
    {
        public ClosedTransactionException()
        {
        }

        public ClosedTransactionException(string message)
            : base(message)
        {
        }

        public ClosedTransactionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores the base exception state when an instance is deserialized.
        /// </summary>
        protected ClosedTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
