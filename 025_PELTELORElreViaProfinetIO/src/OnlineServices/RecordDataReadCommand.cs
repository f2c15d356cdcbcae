/*
 * Carries the address and identity fields of a record read request, writes them to the request
 * stream, and keeps the raw reply bytes.
 */
using System;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    class RecordDataReadCommand : RecordDataCommand
    {
        private ushort _DeviceID;
        private ushort _VendorID;
        private ushort _InstanceID;

        public ushort DeviceID
        {
            set { _DeviceID = value; }
            get { return _DeviceID; }
        }

        public ushort VendorID
        {
            set { _VendorID = value; }
            get { return _VendorID; }
        }


        public ushort InstanceID
        {
            set { _InstanceID = value; }
            get { return _InstanceID; }
        }
        internal ushort error;
        internal bool retry;
        public byte[] bytes;

        /// <summary>
        /// The order here is the request layout: API, Slot, Subslot and Index from the base class,
        /// then DeviceID, VendorID and InstanceID. The service parameter is not used.
        /// </summary>
        public void Write(IDataNodeWriter writer, ProfinetOnlineService etcService)
        {
            writer.Write(API);
            writer.Write(Slot);
            writer.Write(Subslot);
            writer.Write(Index);
            writer.Write(DeviceID);
            writer.Write(VendorID);
            writer.Write(InstanceID);
        }

        /// <summary>
        /// Keeps the whole reply as one byte array without parsing it, and always reports success.
        /// </summary>
        public bool Read(IServiceTagReader reader, ProfinetOnlineService etcService)
        {
            bytes = reader.ReadBytes();
            return true;
        }
    }
}
