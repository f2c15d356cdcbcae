/*
 * Parses a Real Identification Data record from a ByteData stream into a tree of APIs, slots and
 * subslots. Read first reads the block header, and when its low version is 1 it also reads a
 * 16-bit API count and a 32-bit API number for each entry; otherwise one API is assumed and its
 * api stays 0. Each API then gives a 16-bit slot count, each slot a slot number, a module ident
 * number and a subslot count, and each subslot a subslot number and a submodule ident number. The
 * reads are strictly sequential, so byteData must be positioned at the start of the block.
 */
using PELTELOR.ElreVia.ProfinetIO.Scan;

namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// Represents the Real Identification Data record (see PNIO specification)
    /// </summary>
    class RealIdentificationData
    {
        private BlockHeader _BlockHeader;
        
        /// <summary>
        /// An instance of <see cref="BlockHeader"/>
        /// </summary>
        internal BlockHeader BlockHeader
        {
            get { return this._BlockHeader; }
            set { this._BlockHeader = value; }
        }
		
        /// <summary>
        /// Defaults to 1 so that a block whose header low version isn't 1, and so carries no count,
        /// still yields exactly one API entry.
        /// </summary>
        ushort _NumberOfAPIs = 1;

        APIIdent[] _APIs = new APIIdent[0];

        internal APIIdent[] APIs
        {
            get { return this._APIs; }
            set { this._APIs = value; }
        }
		
        internal static RealIdentificationData Read(ByteData byteData)
        {
            RealIdentificationData realIdentificationData = new RealIdentificationData();
            realIdentificationData.BlockHeader = BlockHeader.Read(byteData);
            if (realIdentificationData.BlockHeader.BlockVersionLow == 1)
            {
                // Only version-1 blocks carry an explicit API count; a count of 0 gives an empty
                // APIs array and nothing more is read.
                realIdentificationData._NumberOfAPIs = byteData.ReadUInt16();
            }
            realIdentificationData.APIs = new   APIIdent[realIdentificationData._NumberOfAPIs];
            for (ushort i = 0; i < realIdentificationData._NumberOfAPIs; i++)
            {
                APIIdent api = new APIIdent();
                realIdentificationData.APIs[i] = api;
                if (realIdentificationData.BlockHeader.BlockVersionLow == 1)
                {
                    // Outside version 1 the API number isn't in the data, so api keeps its default
                    // of 0.
                    api.api = byteData.ReadUInt32();
                }
                api.numberOfSlots = byteData.ReadUInt16();
                api.slots = new SlotIdent[api.numberOfSlots];
                for (ushort j = 0; j < api.numberOfSlots; j++)
                {
                    // Each slot takes 8 bytes (slot 2, module ident 4, subslot count 2) before its
                    // subslots, and each subslot takes 6, so a slot with 2 subslots consumes 8 +
                    // 12 = 20 bytes.
                    ushort slot = byteData.ReadUInt16();
                    uint moduleIdentNr = byteData.ReadUInt32();
                    ushort numberOfSubslots = byteData.ReadUInt16();
                    SlotIdent si = new SlotIdent(slot, moduleIdentNr);
                    // The count is kept next to the array, and the array is sized from it, so both
                    // agree after reading.
                    si.numberOfSubslots = numberOfSubslots;
                    si.subslots = new SubslotIdent[si.numberOfSubslots];
                    api.slots[j] = si;
                    for (ushort k = 0; k < numberOfSubslots; k++)
                    {
                        ushort subslot = byteData.ReadUInt16();
                        uint submoduleIdentNr = byteData.ReadUInt32();
                        SubslotIdent ssi = new SubslotIdent(subslot, submoduleIdentNr);
                        si.subslots[k] = ssi;
                    }
                }
            }
            return realIdentificationData;
        }

        internal class APIIdent
        {
            internal uint api;
            internal ushort numberOfSlots;
            internal SlotIdent[] slots = new SlotIdent[0];
        }

        internal class SlotIdent
        {
            internal ushort slot;
            internal uint moduleIdentNr;
            internal ushort numberOfSubslots;
            internal SubslotIdent[] subslots = new SubslotIdent[0];
            internal SlotIdent(ushort slot, uint moduleIdentNr)
            {
                this.slot = slot;
                this.moduleIdentNr = moduleIdentNr;
            }
        }

        internal class SubslotIdent
        {
            internal ushort subslot;
            internal uint submoduleIdentNr;

            internal SubslotIdent(ushort subslot, uint submoduleIdentNr)
            {
                this.subslot = subslot;
                this.submoduleIdentNr = submoduleIdentNr;
            }
        }
    }
}
