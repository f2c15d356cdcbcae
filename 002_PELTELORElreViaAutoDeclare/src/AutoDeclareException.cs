using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>
    /// An exception for this plugin.<br/>
    /// </summary>
    internal class AutoDeclareException : ApplicationException
    {
        #region Constructor
        /// <summary>
        /// A constructor for this exception.<br/>
        /// </summary>
        /// <param name="stMessage">The message to be showed.</param>
        public AutoDeclareException(string stMessage) : base(stMessage)
        {
        }
        #endregion
    }
}
