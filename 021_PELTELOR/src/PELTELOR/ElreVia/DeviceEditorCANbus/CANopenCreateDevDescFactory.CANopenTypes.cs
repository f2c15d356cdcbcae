/*
 * Registers the CANopen data types a device description needs by calling a description builder
 * handed in by the surrounding factory class. A single private method gives the builder three
 * kinds of definition in turn. First come range types that bound a small unsigned value. Next come
 * struct types, whose named components each carry a base type and a display string reference. Last
 * come bitfield types that pack named BOOL flags into a BYTE or DWORD. Components name their type
 * by string, either a std: base type or another type this method defines, and the method keeps no
 * state of its own: everything it creates lives in the builder.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3
	{
		#region private creation methods
        /// <summary>
        /// Adds every type to the given builder and returns nothing. Nothing is checked or caught
        /// here, so the builder alone decides what happens on a repeated name or a failed call. The
        /// locals typename and stringRef are reused for every component: each group sets the type
        /// string, creates a fresh string reference, then hands both to AddComponent. A new
        /// component must therefore set both locals, or it will silently take the previous
        /// component's type or label.
        /// </summary>
        private void CreateCANopenTypes(IBuilder2 builder)
		{
            #region Simple types
            // Node-ID range on std:USINT, passed the strings 1, 127 and 1. USINT alone holds 0 to
            // 255, so the limits 1 and 127 narrow it to the node addresses CANopen allows and keep
            // 0 out. The heartbeat struct further down uses this range's name as a component type.
            builder.AddRangeType(CANConstants.CAN_RANGETYPE_NODEID, "std:USINT", "1", "127", "1");
            // Granularity range, also on std:USINT, passed 0 and 64 as limits; unlike the node-ID
            // range it admits zero.
            builder.AddRangeType(CANConstants.CAN_RANGETYPE_GRANULARITY, "std:USINT", "0", "64", "1");
            
            #endregion

            #region struct types

            // First struct, the SDO record, with seven components in order: index, subindex,
            // value, size, abort-if-error flag, jump-to-line flag and line. AddStructType returns
            // the struct builder that the following AddComponent calls fill. Reassigning
            // structBuilderType further down starts the next struct, so components always land in
            // the most recently added struct.
            IBuilderStructType structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_SDO);
            string typename = "std:UINT";
            // AddStringRef is called with null first, then an identifier, then a display text.
            // Here both are the same constant, so the shown label equals the component name. The
            // third AddComponent argument is null everywhere in this method.
            IBuilderStringRef stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_SDO_INDEX, CANConstants.CAN_PARAMETER_SDO_INDEX);
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_INDEX, typename, null, stringRef);
            typename = "std:USINT";
            // The subindex label uses the literal Subindex as identifier and text, while the
            // component itself is named by the SDO subindex constant.
            stringRef = builder.AddStringRef(null, "Subindex", "Subindex");
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_SUBINDEX, typename, null, stringRef);
            // The value component is std:UDINT, 32 bits, so one record carries up to four bytes of
            // data. The size component that follows is a std:UINT, 0 to 65535.
            typename = "std:UDINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_SDO_VALUE, CANConstants.CAN_PARAMETER_SDO_VALUE);
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_VALUE, typename, null, stringRef);
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_SDO_SIZE, CANConstants.CAN_PARAMETER_SDO_SIZE);
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_SIZE, typename, null, stringRef);
            // Both flags are std:BOOL. The line component after them is a std:UINT, so a line
            // number up to 65535 fits.
            typename = "std:BOOL";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR, CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR);
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_ABORTIFERROR, typename, null, stringRef);
            typename = "std:BOOL";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE, CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE);
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_JUMPTOLINE, typename, null, stringRef);
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_SDO_LINE, CANConstants.CAN_PARAMETER_SDO_LINE);
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_SDO_LINE, typename, null, stringRef);
            
            //Parameter of received or transmitted PDOs
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_PDO_PARAMETER);
            // PDO parameter struct with four parts: a 16-bit std:UINT index and three std:USINT
            // bytes for subindex, start bit and end bit. Its component names are string literals
            // rather than constants, so any lookup of these components by name must use exactly
            // this spelling.
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, "Index", "Index");
            structBuilderType.AddComponent("Index", typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, "Subindex", "Subindex");
            structBuilderType.AddComponent("Subindex", typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, "Startbit", "Startbit");
            // Startbit and Endbit are USINTs, so bit positions from 0 to 255 can be stored;
            // nothing here ties them to each other or to the mapped object's size.
            structBuilderType.AddComponent("Startbit", typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, "Endbit", "Endbit");
            structBuilderType.AddComponent("Endbit", typename, null, stringRef);

            //Structure Heartbeat 
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_HEARTBEAT);
            // The node-ID component is typed by the range defined at the top of this method rather
            // than by a std: base type, so it inherits the 1 to 127 limits. Its display text
            // Node-ID differs from its identifier constant.
            typename = CANConstants.CAN_RANGETYPE_NODEID;
            stringRef = builder.AddStringRef(null, CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID, "Node-ID");
            structBuilderType.AddComponent(CANConstants.CAN_HEARTBEAT_CONSUMING_NODE_ID, typename, null, stringRef);
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME, "Heartbeat-Time");
            // The heartbeat time is std:UINT, so it spans 0 to 65535, which is at most about 65.5
            // seconds in ms. SetUnit is called on the component that AddComponent returns and
            // attaches a unit string with identifier unit_ms and text ms.
            structBuilderType.AddComponent(CANConstants.CAN_HEARTBEAT_CONSUMING_HEARTBEATTIME, typename, null, stringRef).SetUnit(builder.AddStringRef(null, "unit_ms", "ms"));

            //Structure Nodeguarding 
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_NODEGUARDING);
            // Node guarding pairs a std:UINT guard time in ms with a std:USINT life time factor.
            // Under CANopen node guarding the life time is the guard time multiplied by the
            // factor; for example, 100 ms times 3 gives 300 ms. The types cap the inputs at 65535
            // ms and 255.
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_NODEGUARDING_GUARDTIME, "Guard Time");
            // The unit_ms string ref is created again here instead of reusing the heartbeat one;
            // each SetUnit call gets the result of its own AddStringRef call.
            structBuilderType.AddComponent(CANConstants.CAN_NODEGUARDING_GUARDTIME, typename, null, stringRef).SetUnit(builder.AddStringRef(null, "unit_ms", "ms"));
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR, "Life Time Factor");
            structBuilderType.AddComponent(CANConstants.CAN_NODEGUARDING_LIFETIMEFACTOR, typename, null, stringRef);

            //Structure Timestamp 
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_TIMESTAMP);
            // Timestamp struct: two BOOL enables, one for consuming and one for producing time
            // messages, followed by the COB-ID used when producing.
            typename = "std:BOOL";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE, "Time Consuming enabled");
            structBuilderType.AddComponent(CANConstants.CAN_TIMESTAMP_TIME_CONSUMING_ENABLE, typename, null, stringRef);
            typename = "std:BOOL";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE, "Time Producing enabled");
            structBuilderType.AddComponent(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_ENABLE, typename, null, stringRef);
            typename = "std:UDINT";
            // COB-IDs here and in the sync, emergency and PDO structs are std:UDINT. Its 32 bits
            // leave room for a 29-bit extended identifier, which a 16-bit UINT could not hold.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID, "Time Producing COBID");
            structBuilderType.AddComponent(CANConstants.CAN_TIMESTAMP_TIME_PRODUCING_COBID, typename, null, stringRef);

            //Structure Sync
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_SYNC);
            // Sync struct: the sync COB-ID and the communication cycle period, both std:UDINT.
            typename = "std:UDINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SYNC_SYNCCOBID, "Sync-COBID");
            structBuilderType.AddComponent(CANConstants.CAN_SYNC_SYNCCOBID, typename, null, stringRef);
            typename = "std:UDINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SYNC_COMMCYCLEPERIOD, "Communication Cycle Period");
            // The cycle period carries the unit usec rather than ms. As a UDINT it reaches
            // 4294967295 microseconds, about 71.6 minutes, whereas the ms fields above stop at
            // 65535.
            structBuilderType.AddComponent(CANConstants.CAN_SYNC_COMMCYCLEPERIOD, typename, null, stringRef).SetUnit(builder.AddStringRef(null, "unit_usec", "usec"));

            //Structure Emergency
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_EMERGENCY);
            // Emergency struct: one BOOL enable flag followed by the emergency COB-ID.
            typename = "std:BOOL";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_EMERGENCY_ENABLE, "Emergency enabled");
            structBuilderType.AddComponent(CANConstants.CAN_EMERGENCY_ENABLE, typename, null, stringRef);
            typename = "std:UDINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_EMERGENCY_EMCYCOBID, "Emergency COBID");
            structBuilderType.AddComponent(CANConstants.CAN_EMERGENCY_EMCYCOBID, typename, null, stringRef);

            //Structure PDOCommunicationParameters
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_PDO_COMMUNICATION_PARAMETER);
            // PDO communication parameters, five components: COB-ID, transmission type, a bitfield
            // marking which optional parameters exist, inhibit time and event timer.
            typename = "std:UDINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_COBID, "COBID");
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_PDO_COBID, typename, null, stringRef);
            // The transmission type is a single std:USINT, so its values run from 0 to 255.
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_TRANSMISSIONTYPE, "Transmission Type");
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_PDO_TRANSMISSIONTYPE, typename, null, stringRef);
            // This component's type is the PDO parameter bitfield, referred to only by its name
            // constant. That bitfield's AddBitfieldType call comes near the end of this method, so
            // here the struct names it before it is added.
            typename = CANConstants.CAN_BITFIELD_PDO_PARAMETER;
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE, "available PDO-Parameter");
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_PDO_PARAMETERAVAILABLE, typename, null, stringRef);
            // Inhibit time and event timer are both std:UINT and, unlike the heartbeat and guard
            // times, get no SetUnit call. The PDO parameter bitfield holds a matching available
            // flag for each of them.
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_INHIBITTIME, "Inhibit Time");
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_PDO_INHIBITTIME, typename, null, stringRef);
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_EVENTTIME, "Event Timer");
            structBuilderType.AddComponent(CANConstants.CAN_PARAMETER_PDO_EVENTTIME, typename, null, stringRef);
            
            //Structure PDOMapping
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_PDO_MAPPING);
            // PDO mapping entry, three components: a std:UINT index, a std:USINT subindex and a
            // std:USINT object length.
            typename = "std:UINT";
            stringRef = builder.AddStringRef(null, "Index", "Index");
            structBuilderType.AddComponent("Index", typename, null, stringRef);
            typename = "std:USINT";
            // The component is named SubIndex with a capital I, whereas the PDO parameter struct
            // uses Subindex; the display text is Subindex in both.
            stringRef = builder.AddStringRef(null, "SubIndex", "Subindex");
            structBuilderType.AddComponent("SubIndex", typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, "ObjectLength", "ObjectLength");
            structBuilderType.AddComponent("ObjectLength", typename, null, stringRef);

            //Structures SingedXX and UnsignedXX
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_SIGNED24);
            // Odd-width integers are built as structs of single bytes. The width in bits divided
            // by 8 gives the component count: 24-bit types get three components, 40-bit five,
            // 48-bit six and 56-bit seven. Signed variants use std:SINT for every byte and
            // unsigned ones std:USINT.
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            // Unsigned 24-bit counterpart uses the same three byte constants as the signed struct,
            // typed std:USINT, so each byte holds 0 to 255. The byte names repeat across these
            // structs, each struct holding its own set.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_UNSIGNED24);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            
            // Signed 40-bit: five std:SINT bytes, BYTE1 through BYTE5.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_SIGNED40);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE4, CANConstants.CAN_STRUCT_BYTE4);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE4, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE5, CANConstants.CAN_STRUCT_BYTE5);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE5, typename, null, stringRef);
            // Unsigned 40-bit: five std:USINT bytes, BYTE1 through BYTE5.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_UNSIGNED40);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE4, CANConstants.CAN_STRUCT_BYTE4);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE4, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE5, CANConstants.CAN_STRUCT_BYTE5);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE5, typename, null, stringRef);
            
            // Signed 48-bit: six std:SINT bytes; each wider struct repeats the previous one's
            // components and adds the next byte constant.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_SIGNED48);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE4, CANConstants.CAN_STRUCT_BYTE4);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE4, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE5, CANConstants.CAN_STRUCT_BYTE5);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE5, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE6, CANConstants.CAN_STRUCT_BYTE6);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE6, typename, null, stringRef);
            // Unsigned 48-bit: six std:USINT bytes, BYTE1 through BYTE6.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_UNSIGNED48);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE4, CANConstants.CAN_STRUCT_BYTE4);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE4, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE5, CANConstants.CAN_STRUCT_BYTE5);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE5, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE6, CANConstants.CAN_STRUCT_BYTE6);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE6, typename, null, stringRef);
            
            // Signed 56-bit: seven std:SINT bytes, the widest signed struct here.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_SIGNED56);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE4, CANConstants.CAN_STRUCT_BYTE4);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE4, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE5, CANConstants.CAN_STRUCT_BYTE5);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE5, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE6, CANConstants.CAN_STRUCT_BYTE6);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE6, typename, null, stringRef);
            typename = "std:SINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE7, CANConstants.CAN_STRUCT_BYTE7);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE7, typename, null, stringRef);
            // Unsigned 56-bit: seven std:USINT bytes, BYTE1 through BYTE7. No 64-bit struct is
            // added, and no byte order is stated in these definitions.
            structBuilderType = builder.AddStructType(CANConstants.CAN_STRUCT_UNSIGNED56);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE1, CANConstants.CAN_STRUCT_BYTE1);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE1, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE2, CANConstants.CAN_STRUCT_BYTE2);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE2, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE3, CANConstants.CAN_STRUCT_BYTE3);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE3, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE4, CANConstants.CAN_STRUCT_BYTE4);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE4, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE5, CANConstants.CAN_STRUCT_BYTE5);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE5, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE6, CANConstants.CAN_STRUCT_BYTE6);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE6, typename, null, stringRef);
            typename = "std:USINT";
            stringRef = builder.AddStringRef(null, CANConstants.CAN_STRUCT_BYTE7, CANConstants.CAN_STRUCT_BYTE7);
            structBuilderType.AddComponent(CANConstants.CAN_STRUCT_BYTE7, typename, null, stringRef);
            
            #endregion

            #region Bitfields
            // Supported-functions bitfield on std:DWORD, with thirty BOOL components in all.
            // Twelve cover node guarding, heartbeat, timestamp, sync, emergency and inhibit-time
            // features. Nine cover baud rates, two cover simple boot-up roles, four cover PDOs and
            // three cover channel or messaging features. The 30 flags fit the 32 bits of a DWORD
            // with two to spare.
            IBuilderBitfieldType bitfieldType = builder.AddBitfieldType(CANConstants.CAN_BITFIELD_SUPPORTED_FUNCTIONS, "std:DWORD");
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED, "Nodeguarding");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_NODEGUARDING_SUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED, "Heartbeat-Consuming");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_HEARTBEATCONSUMING_SUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED, "Heartbeat-Producing");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_HEARTBEATPRODUCING_SUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED, "TimeStamp");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_TIMESTAMP_SUPPORTED, "std:BOOL", null, stringRef);
            // Time, sync and emergency each have a separate 29-bit COB-ID flag beside their basic
            // supported flag. The time stamp also has a high-resolution flag.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_TIME29BITCOBID, "Time Stamp 29 Bit COBID");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_TIME29BITCOBID, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_TIMEHIGHRESOLUTION, "High Resolution Time Stamp");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_TIMEHIGHRESOLUTION, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED, "Sync");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_SYNC_SUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_SYNC29BITCOBID, "Sync 29 Bit COBID");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_SYNC29BITCOBID, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_SYNCWINDOWLENGTHAVAILABLE, "Sync Window Length");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_SYNCWINDOWLENGTHAVAILABLE, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED, "Emergency");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_EMCY_SUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_EMCY29BITCOBID, "29 Bit Emergency-COBID");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_EMCY29BITCOBID, "std:BOOL", null, stringRef);
            // This inhibit-time flag belongs to the device-wide bitfield. The PDO parameter
            // bitfield below has its own inhibit-time-available flag.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_INHIBITTIME_AVAILABLE, "Inhibit Time");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_INHIBITTIME_AVAILABLE, "std:BOOL", null, stringRef);
            // One flag per baud rate, nine in all, from Baudrate_10 to Baudrate_1000. The display
            // texts give only the number, without a unit.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_10, "Baudrate_10");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_10, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_20, "Baudrate_20");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_20, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_50, "Baudrate_50");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_50, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_100, "Baudrate_100");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_100, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_125, "Baudrate_125");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_125, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_250, "Baudrate_250");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_250, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_500, "Baudrate_500");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_500, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_800, "Baudrate_800");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_800, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_BAUDRATE_1000, "Baudrate_1000");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_BAUDRATE_1000, "std:BOOL", null, stringRef);
            // Simple boot-up master and slave are separate BOOL components, so both can be set at
            // the same time.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPMASTER, "SimpleBootupMaster");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPMASTER, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPSLAVE, "SimpleBootupSlave");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_SIMPLEBOOTUPSLAVE, "std:BOOL", null, stringRef);
            // Four PDO flags follow: RX PDOs and TX PDOs available, then RX and TX mapping
            // available.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_RXPDOS, "RXPDOS available");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_RXPDOS, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_TXPDOS, "TXPDOs available");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_TXPDOS, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_RXPDOMAPPING, "RXPDOMapping available");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_RXPDOMAPPING, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_TXPDOMAPPING, "TXPDOMapping available");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_TXPDOMAPPING, "std:BOOL", null, stringRef);
            // The last three flags cover dynamic channels, group messaging and multiple SDO
            // channels, bringing the count to thirty.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_DYNAMICCHANNELSSUPPORTED, "DynamicChannelsSupported");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_DYNAMICCHANNELSSUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_GROUPMESSAGINGSUPPORTED, "GroupMessaging");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_GROUPMESSAGINGSUPPORTED, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS, "MultipleSDOChannelsSupported");
            bitfieldType.AddComponent(CANConstants.CAN_SUPPORTED_MULTIPLESDOCHANNELS, "std:BOOL", null, stringRef);

            // Two-flag bitfield on std:BYTE. The PDO communication struct uses it by name as the
            // type of its available-parameters component. Inhibit time and event timer each get
            // one flag, leaving six of the byte's eight bits without a component.
            bitfieldType = builder.AddBitfieldType(CANConstants.CAN_BITFIELD_PDO_PARAMETER, "std:BYTE");
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE, "Inhibit Time available");
            bitfieldType.AddComponent(CANConstants.CAN_PARAMETER_PDO_INHIBITTIMEAVAILABLE, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE, "Event Timer available");
            bitfieldType.AddComponent(CANConstants.CAN_PARAMETER_PDO_EVENTTIMEAVAILABLE, "std:BOOL", null, stringRef);

            // General option flags on std:BYTE: five BOOL components, within its eight bits.
            bitfieldType = builder.AddBitfieldType(CANConstants.CAN_BITFIELD_FLAGS_Options, "std:BYTE");
            // Write DCF and Create all SDOs come first. As with every bitfield here, each flag's
            // identifier constant doubles as the string ref identifier, with an English display
            // text.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE, "Write DCF");
            bitfieldType.AddComponent(CANConstants.CAN_GENERALOPTIONS_FLAG_DCF_WRITE, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS, "Create all SDOs");
            bitfieldType.AddComponent(CANConstants.CAN_GENERALOPTIONS_FLAG_CREATEALLSDOS, "std:BOOL", null, stringRef);
            // Optional Device and Not initialize are separate flags, and the builder receives no
            // rule linking them to each other.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL, "Optional Device");
            bitfieldType.AddComponent(CANConstants.CAN_GENERALOPTIONS_FLAG_OPTIONAL, "std:BOOL", null, stringRef);
            stringRef = builder.AddStringRef(null, CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE, "Not initialize");
            bitfieldType.AddComponent(CANConstants.CAN_GENERALOPTIONS_FLAG_NOTINITIALIZE, "std:BOOL", null, stringRef);
            // Reset Node is the fifth and last option flag. With this call every range, struct and
            // bitfield above has been handed to the builder.
            stringRef = builder.AddStringRef(null, CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE, "Reset Node");
            bitfieldType.AddComponent(CANConstants.CAN_GENERALOPTIONS_FLAG_RESETNODE, "std:BOOL", null, stringRef);
            #endregion
		}

		#endregion
	}
}
