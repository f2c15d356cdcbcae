// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataLocation
    {
        int Offset { get; }

        ushort Area { get; }

        bool IsRelativ { get; }

        byte BitNr { get; }

        bool IsBitLocation { get; }

        bool IsEqual(IDataLocation loc2);
    }
}
