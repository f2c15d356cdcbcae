// Stand-in for the platform (declared from what its callers use): the filters of the open dialog,
// each a description, its file patterns and the type guid of the converter (or file filter) that
// opens such a file (Guid.Empty: the project or library itself).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class FileOpenFilterCollection
    {
        readonly List<Tuple<string, string, Guid>> _filters = new List<Tuple<string, string, Guid>>();

        public FileOpenFilterCollection()
        {
        }

        /// <summary>The guid of the filter at the (zero-based) index, else of the first whose patterns the file matches; false where none does.</summary>
        public bool GetConverterFactoryOrFilterGuid(string stFileName, int filterIndex, out Guid converterFactoryOrFilterGuid)
        {
            Tuple<string, string, Guid> filter = filterIndex >= 0 && filterIndex < _filters.Count && Matches(_filters[filterIndex], stFileName)
                ? _filters[filterIndex] : _filters.FirstOrDefault(f => Matches(f, stFileName));
            converterFactoryOrFilterGuid = filter == null ? Guid.Empty : filter.Item3;
            return filter != null;
        }

        static bool Matches(Tuple<string, string, Guid> filter, string stFileName)
        {
            string stName = System.IO.Path.GetFileName(stFileName ?? string.Empty);
            return filter.Item2.Split(';').Any(p => Regex.IsMatch(stName, "^" + Regex.Escape(p.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
        }

        /// <summary>The text made last (the frame's open dialog reads it where the marshalling cut it short).</summary>
        internal static string LastFilterText = string.Empty;

        /// <summary>The filters as the Windows open dialog takes them: description and patterns, each ended by a NUL, and a NUL at the end.</summary>
        public string GetFilterText()
        {
            var text = new StringBuilder();
            foreach (Tuple<string, string, Guid> filter in _filters)
                text.Append(filter.Item1).Append('\0').Append(filter.Item2).Append('\0');
            return LastFilterText = text.Append('\0').ToString();
        }

        /// <summary>The converter's file filter ("description|patterns", pairs repeated) with its type guid.</summary>
        public void AddConverter(IProjectConverterFactory factory)
        {
            string[] parts = factory.FileFilter.Split('|');
            for (int i = 0; i + 1 < parts.Length; i += 2)
                _filters.Add(Tuple.Create(parts[i], parts[i + 1], TypeGuidAttribute.FromObject(factory).Guid));
        }

        /// <summary>An additional filter tells no description or pattern: it adds no entry.</summary>
        public void AddFilter(IAdditionalFileOpenDialogFilter additionalFilter)
        {
        }

        public void AddLibrary()
        {
            _filters.Add(Tuple.Create("Library files (*.library)", "*.library", Guid.Empty));
        }

        public void AddProject()
        {
            _filters.Add(Tuple.Create("Project files (*.project)", "*.project", Guid.Empty));
        }
    }
}
