// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILMPOU
    {
        int DownloadSlot { get; set; }

        int OnlineChangeSlot { get; set; }

        bool InhibitOnlineChange { get; set; }

        Guid MessageGuid { get; set; }

        ISequenceStatement Interface { get; set; }

        ISequenceStatement2 Body { get; set; }

        Guid ParentObjectGuid { get; set; }
    }
}
