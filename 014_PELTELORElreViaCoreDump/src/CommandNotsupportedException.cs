/*
 * Exception for a command that cannot be run. The parameterless constructor takes its text from
 * Strings.CommandNotEnabled, which is read once into a static field.
 */
using System;

namespace PELTELOR.ElreVia.CoreDump
{
    internal sealed class CommandNotsupportedException : ApplicationException
    {
        internal CommandNotsupportedException(string message) : base(message)
        {
        }

        internal CommandNotsupportedException()
            : base(s_CommandNotSupportedMsg)
        {
        }

        static string s_CommandNotSupportedMsg = PELTELOR.ElreVia.CoreDump.Strings.CommandNotEnabled;
    }
}
