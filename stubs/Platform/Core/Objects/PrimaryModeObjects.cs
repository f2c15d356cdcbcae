// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class PrimaryModeObjects
    {
        public PrimaryModeObjects(int ulValue, string primaryMode1)
        {
        }
        public uint Mode { get; set; }
    }
}
