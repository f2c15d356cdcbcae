// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core
{
    public class Configuration
    {
        /// <summary>
        /// The device configurations of the project: those are the drive maker's diagram editor's,
        /// which this repository does not hold, so a project has none.
        /// </summary>
        public static IAvailableConfigurations GetAvailableConfigurations(int projectHandle)
        {
            return new NoConfigurations();
        }

        private sealed class NoConfigurations : IAvailableConfigurations
        {
            public Configuration FirstOrDefault()
            {
                return null;
            }

            public System.Collections.Generic.IEnumerator<Configuration> GetEnumerator()
            {
                yield break;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        public object GetDevice(object deviceGuid)
        {
            throw new NotImplementedException();
        }

        public IEnumerable GetDevicesByType(Type deviceDataType)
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
