/*
 * Signals bad command-line input, such as an unknown command name or unexpected options.
 */
using System;

namespace BriviDor.Commands
{
    public class WrongCommandLineArgumentsException : ApplicationException
    {
        public WrongCommandLineArgumentsException(string message)
            : base(message)
        { }
    }
}
