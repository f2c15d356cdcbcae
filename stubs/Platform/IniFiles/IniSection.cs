// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.IniFiles
{
    public class IniSection
    {
        public IniSection()
        {
        }
        public IniSectionEntry GetSectionEntry(object name)
        {
            throw new NotImplementedException();
        }

        public int GetCount()
        {
            throw new NotImplementedException();
        }

        public void AddSectionEntry(string arg0, string stEntryValue)
        {
            throw new NotImplementedException();
        }

        public void SetSectionName(string arg0)
        {
            throw new NotImplementedException();
        }
    }
}
