// Stand-in for the platform's IOnlineApplication interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineApplication18 : IOnlineApplication17
    {
        // Members that the core dump's application (014, up to IOnlineApplication17) does not
        // have: they come with the later interfaces, which only 082's application implements.
        bool IsLoggedIn { get; set; }

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeWriteVariables;

        event System.EventHandler<PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs2> BeforeForceVariables;

        bool ClaimExecutionpoints(uint crc);

        void ClearDataBreakpoint(string stData, int nLength);

        void ClearExecutionpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU cpou, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint);

        void ClearPermanentBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.IDataLocation datloc);

        PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter CreateAppOnDeviceService(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter service, string stParentApplication);

        PELTELOR.ElreVia.Core.Online.IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);

        bool DoUpDateCurrentPositionInRunState { get; set; }

        void Download(bool bOnlineChange, PELTELOR.ElreVia.Core.BootProjectTransferMode transferMode);

        void DownloadCompact(bool bOnlineChange, PELTELOR.ElreVia.Utilities.IDownloadInfo dli, PELTELOR.ElreVia.Core.BootProjectTransferMode transferMode);

        void DownloadEncrypted(bool bOnlineChange, bool bGenerateCode, uint uiFirmCode, uint uiProductCode);

        bool ExecutionpointsRemainActive { get; set; }

        ulong GetAreaStartAddress(int pointerSize, int areaIndex);

        PELTELOR.ElreVia.Core.Online.IOnlineDevice GetDevice();

        void ReadCallStack();

        byte[] ReadFromArea(int pointerSize, int areaIndex, int offset, int size, out int sizeRead);

        void SetConditionalBreakpoint(PELTELOR.ElreVia.Core.LanguageModel.ICompiledPOU compiledPOU, PELTELOR.ElreVia.Core.LanguageModel.IBreakpoint breakpoint, string stInstancePath, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, PELTELOR.ElreVia.Core.LanguageModel.IExpression condition, string stCodeToExecute, string stLogMessageFormat);

        void SetDataBreakpoint(string stData, int nLength, string[] tasks, PELTELOR.ElreVia.Core.Online.HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, string stCondition, string stCodeToExecute, string stLogMessageFormat);

        int StatusTaskIndex { get; set; }
    }
}
