// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    public interface ICAMTappetTrack
    {
        int ID { get; }

        int NumberOfTappets { get; }

        void DeleteTappet(object cs);

        int GetIndexOfTappet(ICAMTappet cs);

        ICAMTappet GetTappet(int j);
    }
}
