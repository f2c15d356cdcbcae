// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.LibManObject
{
    public interface IExtendedLibManItemAttributes2 : IExtendedLibManItemAttributes
    {
        bool SystemLibrary { get; set; }
    }
}
