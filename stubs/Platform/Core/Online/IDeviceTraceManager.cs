// Stand-in for the platform's IDeviceTraceManager interfaces: the members that the part implementing them has.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IDeviceTraceManager
    {
        void AddTrigger(PELTELOR.ElreVia.Core.Online.ITaggedServiceWriter sw, PELTELOR.ElreVia.Core.Online.ITraceMgrPacket tracePacket);

        void CreatePacket(PELTELOR.ElreVia.Core.Online.ITraceMgrPacket tracePacket);

        void StartPacket(int nPacketHandle);

        void StopPacket(int nPacketHandle);

        void ReadPacket(PELTELOR.ElreVia.Core.Online.ITraceMgrPacket packet);

        bool ReadPacket2(PELTELOR.ElreVia.Core.Online.ITraceMgrPacket packet);

        bool ReadPacket3(PELTELOR.ElreVia.Core.Online.ITraceMgrPacket packet, ulong ulPacketTimeStamp);

        void StorePacket(int nPacketHandle, string stFilename);

        int RestorePacket(string stFilename);

        PELTELOR.ElreVia.Core.Online.ITraceMgrPacket GetConfigFromFile(string stFilename);

        System.IAsyncResult BeginReadPacket(PELTELOR.ElreVia.Core.Online.ITraceMgrPacket packet, ulong ulPacketTimeStamp, System.AsyncCallback callback, object state);

        bool EndReadPacket(System.IAsyncResult asyncResult);

        System.Collections.Generic.List<string> ReadPacketList();

        void ResetTrigger(int nPacketHandle);

        void DeletePacket(string stPacketName);

        PELTELOR.ElreVia.Core.Online.ITraceMgrPacket ReadPacketConfig(string stPacketName);

        PELTELOR.ElreVia.Core.Online.ITraceMgrPacket ReadPacketConfig(int nPacketHandle);

        bool IsTriggerLevelValid(string stTriggerLevel, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTrigger, System.Guid gdApp);

        byte[] GetTriggerLevelRaw(string stTriggerLevel, PELTELOR.ElreVia.Core.LanguageModel.TypeClass tcTrigger, System.Guid gdApp);
    }
}
