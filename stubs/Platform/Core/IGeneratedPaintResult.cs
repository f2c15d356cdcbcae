// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IGeneratedPaintResult
    {
        byte[] PaintInformation { get; }

        int AvailableCommandCount { get; }

        bool IsIntelByteOrder { get; }

        bool IsPaintInformationValid { get; }

        void ReleasePaintInformation();
    }
}
