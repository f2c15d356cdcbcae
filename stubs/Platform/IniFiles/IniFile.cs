// Stand-in for the platform's INI files: [section] lines and key=value entries (';' starts a
// comment line); names match regardless of case.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.IniFiles
{
    public class IniFile
    {
        readonly List<IniSection> _sections = new List<IniSection>();

        public IniFile()
        {
        }

        /// <summary>The section of that name, or null.</summary>
        public IniSection ReadSection(string stSection)
        {
            return Find(stSection);
        }

        public void Load(string stFile)
        {
            _sections.Clear();
            IniSection section = null;
            foreach (string stRaw in File.ReadAllLines(stFile))
            {
                string stLine = stRaw.Trim();
                if (stLine.Length == 0 || stLine.StartsWith(";"))
                    continue;
                if (stLine.StartsWith("[") && stLine.EndsWith("]"))
                {
                    section = new IniSection();
                    section.SetSectionName(stLine.Substring(1, stLine.Length - 2).Trim());
                    AddSection(section);
                }
                else if (section != null)
                {
                    int nEquals = stLine.IndexOf('=');
                    if (nEquals > 0)
                        section.AddSectionEntry(stLine.Substring(0, nEquals).Trim(), stLine.Substring(nEquals + 1).Trim());
                }
            }
        }

        public IniSection Find(string stSection)
        {
            return _sections.Find(s => string.Equals(s.Name, stSection, StringComparison.OrdinalIgnoreCase));
        }

        public void AddSection(IniSection section)
        {
            _sections.Add(section);
        }
    }
}
