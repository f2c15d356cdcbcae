// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    public interface ILocalizationManager
    {
        IHelper Helper { get; }

        bool IsLocalizationActive { get; }

        string GetLocalization(string stText, LocalizationContent content);

        bool TryGetLocalizedPosition(Guid objectguid, object position, object positionOffset, out short localizedPositionStartOffset, out int localizedPositionLength);
    }
}
