// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IPSObjectStream
    {
        int EntryCount { get; }

        void AddEntry(IPSObjectStreamEntry entry);

        IPSObjectStreamEntry GetEntry(int i);

        void Read(AuthFileStream memStream, Guid archiveReaderGuid);
    }
}
