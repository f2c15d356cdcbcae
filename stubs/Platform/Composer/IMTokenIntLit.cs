// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Composer
{
    public interface IMTokenIntLit : IMToken
    {
        ulong UnsignedValue { get; }

        long SignedValue { get; }

        bool IsSigned { get; }
    }
}
