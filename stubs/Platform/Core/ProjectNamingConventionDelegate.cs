// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public class ProjectNamingConventionDelegate
    {
        public string Invoke(string stLocation, string stName, string stTemplate)
        {
            throw new NotImplementedException();
        }
    }
}
