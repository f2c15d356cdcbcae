using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>
    /// Thrown when a declaration fails one of the checks; the message tells which.
    /// </summary>
    internal class AutoDeclareException : ApplicationException
    {
        public AutoDeclareException(string stMessage) : base(stMessage)
        {
        }
    }
}
