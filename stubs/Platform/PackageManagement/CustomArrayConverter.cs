// Stand-in for the platform (declared from what its callers use).
using System.ComponentModel;

namespace PELTELOR.ElreVia.PackageManagement
{
    public class CustomArrayConverter : TypeConverter
    {
        public CustomArrayConverter()
        {
        }
    }
}
