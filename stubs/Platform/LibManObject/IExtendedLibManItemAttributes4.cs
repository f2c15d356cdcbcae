// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IExtendedLibManItemAttributes4 : IExtendedLibManItemAttributes3
    {
        bool QualifiedOnly { get; set; }
    }
}
