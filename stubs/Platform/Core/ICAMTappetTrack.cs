// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMTappetTrack
    {
        int ID { get; }

        int NumberOfTappets { get; }

        void DeleteTappet(object cs);

        int GetIndexOfTappet(PELTELOR.ElreVia.Core.ICAMTappet cs);

        PELTELOR.ElreVia.Core.ICAMTappet GetTappet(int j);
    }
}
