// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CheckSRDO
    {
        public CheckSRDO(object srdo)
        {
        }
        public SortedList<uint, List<object>> COBIDs { get; set; }

        public long BusCycleTime { get; set; }

        public object CheckSRVT()
        {
            throw new NotImplementedException();
        }

        public object CheckSCT()
        {
            throw new NotImplementedException();
        }

        public object CheckRefreshTime()
        {
            throw new NotImplementedException();
        }

        public object CheckCOBID()
        {
            throw new NotImplementedException();
        }
    }
}
