// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface ICompilerVersions
    {
        bool GE_V35_7 { get; }

        bool GE_V35_10 { get; }

        bool GE_V35_11_20 { get; }
        bool GE_V35_8_0 { get; }

        bool GE_V35_7_0 { get; }

        bool GE_V35_11_0 { get; }

        bool GE_V35_12_0 { get; }

        bool GE_V35_11_10 { get; }

        bool GE_V35_10_0 { get; }

        bool GE_V35_9_0 { get; }
    }
}
