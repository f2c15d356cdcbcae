using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Represents errors coming from the SVN operations.
	/// </summary>
	[global::PELTELOR.ElreVia.Core.Components.ReleasedClassAttribute()]
	public class SvnException : Exception
	{
		private readonly int _nErrorCode;
		
		/// <summary>
		/// Create a new instance of this class.
		/// </summary>
		/// <param name="stMessage">Message</param>
		/// <param name="innerException">inner exception.</param>
		/// <param name="nErrorCode">native svn error code</param>
		public SvnException(string stMessage, Exception innerException, int nErrorCode)
			: base(stMessage, innerException)
		{
			// A wrapping exception with an error code can then be told apart by its code as well
			// as its message.
			_nErrorCode = nErrorCode;
		}

		/// <summary>
		/// Create a new instance of this class.
		/// ErrorCode is exprected to be 0.
		/// </summary>
		/// <param name="stMessage">Message</param>
		/// <param name="innerException">inner exception.</param>
		public SvnException(string stMessage, Exception innerException)
			: this(stMessage, innerException, 0)
		{

		}


		/// <summary>
		/// Create a new instance of this class.
		/// ErrorCode is expected to be 0.
		/// </summary>
		/// <param name="stMessage">Message</param>
		public SvnException(string stMessage) : this(stMessage, null)
		{

		}

		/// <summary>
		/// Native svn error code
		/// </summary>
		public int ErrorCode
		{
			get { return _nErrorCode; }
		}

        /// <summary>
        /// Creates a other instance with the same properties.
        /// </summary>
        public SvnException Clone()
        {
            // Copies the message, inner exception and code only. The stack trace and Data are not
            // carried over, and the inner exception is shared, not copied.
            return new SvnException(this.Message, this.InnerException, this.ErrorCode);
        }
    }
}
