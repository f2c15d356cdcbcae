// Stand-in for the platform's CAM library: a track of tappets, each switching its output at a master position.
namespace PELTELOR.ElreVia.Core
{
    public interface ICAMTappetTrack
    {
        int ID { get; }
        int NumberOfTappets { get; }
        void DeleteTappet(int nIndex);
        void DeleteTappet(ICAMTappet tappet);
        int GetIndexOfTappet(ICAMTappet tappet);
        ICAMTappet GetTappet(int nIndex);
    }
}
