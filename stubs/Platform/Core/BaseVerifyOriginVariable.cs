// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    public class BaseVerifyOriginVariable
    {
        public virtual IEnumerable<OriginVariable> GetOriginVariables() { throw new NotImplementedException(); }

        public OriginVariable CreateOriginVariable(object mappingBinding, string qualityAccessName, long arg2, int arg3)
        {
            throw new NotImplementedException();
        }
    }
}
