// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IExtendedLibManItemAttributes5 : IExtendedLibManItemAttributes4
    {
        bool Optional { get; set; }
    }
}
