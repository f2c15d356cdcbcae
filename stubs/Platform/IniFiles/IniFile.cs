// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.IniFiles
{
    public class IniFile
    {
        public IniFile()
        {
        }
        public IniSection ReadSection(string iniSection)
        {
            throw new NotImplementedException();
        }

        public void Load(string devEdsFileName)
        {
            throw new NotImplementedException();
        }

        public IniSection Find(string arg0)
        {
            throw new NotImplementedException();
        }

        public void AddSection(IniSection secLastSection)
        {
            throw new NotImplementedException();
        }
    }
}
