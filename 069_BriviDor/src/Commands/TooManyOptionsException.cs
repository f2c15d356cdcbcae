/*
 * Reports command-line options that no command consumed, as a WrongCommandLineArgumentsException.
 */
using System.Linq;

namespace BriviDor.Commands
{
    public class TooManyOptionsException : WrongCommandLineArgumentsException
    {
        public TooManyOptionsException(string[] optionsNames)
            : base(BuildMessage(optionsNames))
        { }

        private static string BuildMessage(string[] optionsNames)
        {
            // Joins all names but the last with commas and adds the last with 'and'. For example,
            // x, y, z gives 'Unexpected option(s): x, y and z.', a single x gives just x, and an
            // empty array makes Last throw.
            var names                   = string.Join(", ", optionsNames.Take(optionsNames.Length - 1));
            var lastName                = optionsNames.Last();
            var namesAndConjunction     = optionsNames.Length > 1
                ? string.Join(" and ", new[] { names, lastName })
                : lastName;
            return string.Format("Unexpected option(s): {0}.", namesAndConjunction);
        }
    }
}
