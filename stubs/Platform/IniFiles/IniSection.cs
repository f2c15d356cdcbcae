// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IniFiles
{
    public class IniSection
    {
        public IniSection()
        {
        }
        public PELTELOR.ElreVia.IniFiles.IniSectionEntry GetSectionEntry(object name)
        {
            throw new System.NotImplementedException();
        }

        public int GetCount()
        {
            throw new System.NotImplementedException();
        }

        public void AddSectionEntry(string arg0, string stEntryValue)
        {
            throw new System.NotImplementedException();
        }

        public void SetSectionName(string arg0)
        {
            throw new System.NotImplementedException();
        }
    }
}
