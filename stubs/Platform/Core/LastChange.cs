// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class LastChange
    {
        public LastChange()
        {
        }
        public int ModCount { get; set; }

        public System.DateTime Time { get; set; }

        public void Update()
        {
            throw new System.NotImplementedException();
        }
    }
}
