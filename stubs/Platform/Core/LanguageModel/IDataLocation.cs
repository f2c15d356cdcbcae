// Stand-in for the platform's IDataLocation interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IDataLocation
    {
        bool HasRetainLocation { get; }

        int OffsetRetain { get; }

        bool IsEqual(PELTELOR.ElreVia.Core.LanguageModel.IDataLocation locIn);

        ushort AreaRetain { get; }

        bool IsRelativ { get; }

        bool IsBitLocation { get; }

        ushort Area { get; }

        int Offset { get; }

        byte BitNr { get; }
    }
}
