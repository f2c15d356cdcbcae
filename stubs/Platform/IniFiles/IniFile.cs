// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IniFiles
{
    public class IniFile
    {
        public IniFile()
        {
        }
        public PELTELOR.ElreVia.IniFiles.IniSection ReadSection(string iniSection)
        {
            throw new System.NotImplementedException();
        }

        public void Load(string devEdsFileName)
        {
            throw new System.NotImplementedException();
        }

        public PELTELOR.ElreVia.IniFiles.IniSection Find(string arg0)
        {
            throw new System.NotImplementedException();
        }

        public void AddSection(PELTELOR.ElreVia.IniFiles.IniSection secLastSection)
        {
            throw new System.NotImplementedException();
        }
    }
}
