// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class CheckSRDO
    {
        public CheckSRDO(object srdo)
        {
        }
        public System.Collections.Generic.SortedList<uint, System.Collections.Generic.List<object>> COBIDs { get; set; }

        public long BusCycleTime { get; set; }

        public object CheckSRVT()
        {
            throw new System.NotImplementedException();
        }

        public object CheckSCT()
        {
            throw new System.NotImplementedException();
        }

        public object CheckRefreshTime()
        {
            throw new System.NotImplementedException();
        }

        public object CheckCOBID()
        {
            throw new System.NotImplementedException();
        }
    }
}
