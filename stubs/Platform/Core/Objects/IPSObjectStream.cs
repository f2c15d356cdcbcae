// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSObjectStream
    {
        int EntryCount { get; }

        void AddEntry(PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry entry);

        PELTELOR.ElreVia.Core.Objects.IPSObjectStreamEntry GetEntry(int i);

        void Read(PELTELOR.ElreVia.Utilities.AuthFileStream memStream, System.Guid gUID_XMLARCHIVEREADER);
    }
}
