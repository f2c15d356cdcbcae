// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IExtendedLibManItemAttributes3 : IExtendedLibManItemAttributes2
    {
        bool LinkAllContent { get; set; }
    }
}
