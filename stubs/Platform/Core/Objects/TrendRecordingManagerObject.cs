// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class TrendRecordingManagerObject
    {
        public string GetTrendRecordingDescription()
        {
            throw new System.NotImplementedException();
        }
    }
}
