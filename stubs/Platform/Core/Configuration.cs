// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class Configuration
    {
        public static IAvailableConfigurations GetAvailableConfigurations(int projectHandle)
        {
            throw new NotImplementedException();
        }

        public object GetDevice(object deviceGuid)
        {
            throw new NotImplementedException();
        }

        public IEnumerable GetRacks()
        {
            throw new NotImplementedException();
        }

        public static object FindDevice(IMetaObject metaObject)
        {
            throw new NotImplementedException();
        }
    }
}
