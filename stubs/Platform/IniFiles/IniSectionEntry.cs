// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.IniFiles
{
    public class IniSectionEntry
    {
        public string GetValue()
        {
            throw new NotImplementedException();
        }

        public string GetKey()
        {
            throw new NotImplementedException();
        }

        public object GetValueInt()
        {
            throw new NotImplementedException();
        }
    }
}
