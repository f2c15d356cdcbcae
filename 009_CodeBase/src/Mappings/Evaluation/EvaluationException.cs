namespace CodeBase.Mappings.Evaluation
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Defines an exception for EvaluationContext.
    /// </summary>
    internal class EvaluationException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationException"/> class.
        /// </summary>
        /// <param name="message">Text message for exception.</param>
        public EvaluationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EvaluationException"/> class.
        /// </summary>
        /// <param name="format">Text format for the message.</param>
        /// <param name="args">Arguments for message.</param>
        public EvaluationException(string format, params object[] args)
            : this(string.Format(CultureInfo.CurrentCulture, format, args))
        {
        }
    }
}
