// Stand-in for the platform (declared from what its callers use).
using System.ComponentModel;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    public class CustomArrayConverter : TypeConverter
    {
        public CustomArrayConverter()
        {
        }
    }
}
