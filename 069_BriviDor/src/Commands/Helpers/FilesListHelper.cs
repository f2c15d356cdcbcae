/*
 * Gathers file paths from two sources: a file named by one option, read one path per line, and
 * another option holding semicolon-separated paths.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BriviDor.Commands.Helpers
{
    internal static class FilesListHelper
    {
        public static string[] GetFiles(CommandOptions commandOptions, string filePathOptionName, params string[] filesOptionsNames)
        {
            // Union keeps the first copy of a duplicate, with file lines first, and blank entries
            // are dropped. For example, lines 'a', '', 'b' plus 'b;c' give a, b, c.
            return
                (from f in GetPathsFromFile().Union(GetPathsFromArgument())
                 where !string.IsNullOrWhiteSpace(f)
                 select f)
                .ToArray();

            IEnumerable<string> GetPathsFromArgument()
            {
                return (commandOptions.TryRetrieveOption(filesOptionsNames) ?? string.Empty).Split(';').ToArray();
            }

            IEnumerable<string> GetPathsFromFile()
            {
                string filePath = commandOptions.TryRetrieveOption(filePathOptionName);
                return filePath != null ? File.ReadLines(filePath) : Enumerable.Empty<string>();
            }
        }
    }
}
