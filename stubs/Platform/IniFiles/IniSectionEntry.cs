// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.IniFiles
{
    public class IniSectionEntry
    {
        public string GetValue()
        {
            throw new System.NotImplementedException();
        }

        public string GetKey()
        {
            throw new System.NotImplementedException();
        }

        public object GetValueInt()
        {
            throw new System.NotImplementedException();
        }
    }
}
