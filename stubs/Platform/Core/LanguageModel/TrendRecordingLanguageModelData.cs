// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class TrendRecordingLanguageModelData
    {
        public TrendRecordingLanguageModelData()
        {
        }
        public object FbInhibitOnlineChangeInstanceGuid { get; set; }

        public object FbGetInitializeVersionInstanceGuid { get; set; }

        public object MethodFB_InitGuid { get; set; }

        public object FbInstanceGuid { get; set; }
    }
}
