/*
 * Exception that wraps another exception and exposes it through Reason. It passes nothing to the
 * base constructor, so the message is the default one and InnerException stays null.
 */
using System;

namespace PELTELOR.ElreVia.VisualElem.Table.Exceptions
{
    internal sealed class ArrayBoundsException : ApplicationException
    {
        #region Fields

        private Exception _exReason;

        #endregion

        internal ArrayBoundsException(Exception exReason)
        {
            _exReason = exReason;
        }

        #region Properties

        public Exception Reason
        {
            get{return _exReason;}
        }

        #endregion
    }
}
