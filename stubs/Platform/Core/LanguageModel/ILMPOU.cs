// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILMPOU
    {
        int DownloadSlot { get; set; }

        int OnlineChangeSlot { get; set; }

        bool InhibitOnlineChange { get; set; }

        System.Guid MessageGuid { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement Interface { get; set; }

        PELTELOR.ElreVia.Core.LanguageModel.ISequenceStatement2 Body { get; set; }

        System.Guid ParentObjectGuid { get; set; }
    }
}
