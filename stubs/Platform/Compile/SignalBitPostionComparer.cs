// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Compile
{
    public class SignalBitPostionComparer
    {
        public SignalBitPostionComparer()
        {
        }
    }
}
