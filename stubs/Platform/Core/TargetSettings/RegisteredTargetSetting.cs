// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public class RegisteredTargetSetting
    {
        public object ForcedValue { get; set; }

        public bool Forced { get; set; }

        public object DefaultValue { get; set; }

        public object Duplicate()
        {
            throw new NotImplementedException();
        }
    }
}
