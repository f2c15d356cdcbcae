// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IBitmap
    {
        object RawFormat { get; }

        void Save(PELTELOR.ElreVia.Utilities.AuthFileStream fileStream, object rawFormat);
    }
}
