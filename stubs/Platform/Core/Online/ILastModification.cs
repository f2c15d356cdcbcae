// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public interface ILastModification
    {
        object ToShortTimeString();

        string ToLongDateString();
    }
}
