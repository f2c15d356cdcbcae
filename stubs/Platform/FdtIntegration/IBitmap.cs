// Stand-in for the platform (declared from what its callers use).
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public interface IBitmap
    {
        object RawFormat { get; }

        void Save(AuthFileStream fileStream, object rawFormat);
    }
}
