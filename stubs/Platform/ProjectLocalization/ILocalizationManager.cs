// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.ProjectLocalization
{
    public interface ILocalizationManager
    {
        PELTELOR.ElreVia.ProjectLocalization.IHelper Helper { get; }

        bool TryGetLocalizedPosition(System.Guid objectguid, object position, object positionOffset, out short localizedPositionStartOffset, out int localizedPositionLength);
    }
}
