// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Utilities
{
    public class SFCProperty
    {
        public static object Guid { get; set; }
        public bool CalcActiveTransOnly { get; set; }

        public string LibNamespace { get; set; }

        public ISFCPropertyFlagData GetFlagData(Flags flag)
        {
            throw new NotImplementedException();
        }
    }
}
