/*
 * Serializes the different kinds of address descriptions into a tag tree, with one writer class
 * for each kind. Each WriteAddressInfo casts the incoming address info to the kind it handles and
 * adds data or complex tags to the given tag list. For nested kinds (bit, dereference, array
 * access, operator, function parameters) it calls the inherited AddAddressInfo on the inner
 * address, so that address's own writer serializes it inside a sub tag. When rawDataToWrite is
 * given, the value is appended after the address, so one path serves both reading and writing.
 * Overloads without a runtime version forward with RTS_VERSION_0000.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
	#region internal class BitAddressInfoWriter
	/// <summary>
	/// Writes a single bit of a base address. The bit offset counts within the base's Size in
	/// bytes. CanForceSpecificAddressInfo allows forcing only for an absolute base on a runtime of
	/// RTS_VERSION_3550 or later.
	/// </summary>
	internal class BitAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		// CR1509 #7.1
		// DEPRECATED
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			stErrorMsg = string.Empty;
			// Forwarding with RTS_VERSION_0000 keeps the version-specific branch below from
			// running, because that branch needs a version strictly greater than this one.
			return WriteAddressInfo(tagList, OnlineDevice.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
		} // WriteAddressInfo()

		// additionally true if the base is an absolute address info and runtime supports bit write
		public bool CanWrite { get { return true; } }
		/// <summary>
		/// Forcing is allowed here in general; CanForceSpecificAddressInfo narrows it per address
		/// and runtime version.
		/// </summary>
		public override bool CanForce { get { return true; } }

		#endregion

		#region implementation
		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{
			// Only the base address is referenced; the cast throws if another kind of address info
			// is passed.
			return new IAddressInfo[] { ((IBitAddressInfo)addrInfoOuter).Base };
		}
		#endregion

		#region IAddressInfoWriter2 Implementation
		public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version runtimeVersion)
		{
			if (runtimeVersion >= OnlineDevice.RTS_VERSION_3550 && addrInfo is IBitAddressInfo && (addrInfo as IBitAddressInfo).Base is IAbsoluteAddressInfo)
				return true;
			else
				return false;
		}
		#endregion

		// CR1509 #7.1
		#region IAddressInfoWriter2 Members
		public bool WriteAddressInfo(IComplexNodeWriter tagList, Version runtimeSystemVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			stErrorMsg = "";

			// The cast throws InvalidCastException for any address info that is not a bit address.
			IBitAddressInfo bitInfo = (IBitAddressInfo)addrInfo;
			IAddressInfo baseInfo = bitInfo.Base;

			IComplexNodeWriter subTagList = null;
			IComplexNodeWriter tagListForWriting = tagList;

			// Without a caller id, the fixed value 4711 is passed down to the nested address
			// writer.
			Int32 nNeededId = nVarId.HasValue ? nVarId.Value : 4711;

			Int32 bitOffset = 0;
			Int32 byteOffset = 0;

			// A bit offset must lie in 0 .. Size*8-1, which is 0..31 for a 4-byte base and 0..63
			// for an 8-byte base.
			if (bitInfo == null || (bitInfo.BitOffset < 0) || (bitInfo.BitOffset >= (bitInfo.Size * 8)))
				return false;

			// Only absolute and compo bases carry a byte offset; any other base kind is rejected
			// with an empty message.
			if (bitInfo.Base is IAbsoluteAddressInfo)
				byteOffset = (bitInfo.Base as IAbsoluteAddressInfo).Offset;
			else if (bitInfo.Base is ICompoAddressInfo)
				byteOffset = (bitInfo.Base as ICompoAddressInfo).Offset;
			else
				return false;
			bitOffset = bitInfo.BitOffset;

			// write initial value
			if (rawDataToWrite != null)
			{
				// Writing a value also needs an absolute base; a compo base can only be read
				// through this writer.
				if (!(bitInfo.Base is IAbsoluteAddressInfo))
					return false;

				// FW 00.00.00 + 03.50.00
				if (bitInfo.Size == 8)
				{
					if(((bitOffset < 32) && (tagList as IComplexNodeWriter2).ByteOrder == TargetByteOrder.ByteOrder2)
						|| ((bitOffset > 31) && (tagList as IComplexNodeWriter2).ByteOrder == TargetByteOrder.ByteOrder1))
					{
						// CR1519 - #1
						byteOffset = byteOffset + 4;
					}
					bitOffset = bitOffset % 32;
					// The replacement base keeps the area and uses the bit within the 4-byte word
					// as its bit offset, with size 4.
					baseInfo = new AbsoluteAddressInfo((bitInfo.Base as IAbsoluteAddressInfo).Area, byteOffset, (byte)(bitOffset), 4);
				}

				// For writes the base goes into its own AddrBaseInd sub tag, which later also
				// receives the initial value tag. So subTagList is non-null exactly when
				// rawDataToWrite is.
				subTagList = tagList.AddComplexTag((int)AddrTags.AddrBaseInd);
				tagListForWriting = subTagList;

				// This branch applies to runtimes after RTS_VERSION_0000 and before
				// RTS_VERSION_3540, with ByteOrder2 and a base whose bit offset is 255. It moves
				// the base offset to the base's last byte, so a 2-byte base at offset 10 becomes
				// offset 11. It runs after the 8-byte narrowing, and 8-byte bases are refused
				// inside it.
				if(runtimeSystemVersion > OnlineDevice.RTS_VERSION_0000
					&& runtimeSystemVersion < OnlineDevice.RTS_VERSION_3540
					&& tagList is IComplexNodeWriter2
					&& (tagList as IComplexNodeWriter2).ByteOrder == TargetByteOrder.ByteOrder2
					&& bitInfo.Base is IAbsoluteAddressInfo
					&& (bitInfo.Base as IAbsoluteAddressInfo).BitOffset == 255)
				{
					if(bitInfo.Size == 8)
						return false;

					byteOffset = (bitInfo.Base as IAbsoluteAddressInfo).Offset + bitInfo.Size - 1;
					baseInfo = new AbsoluteAddressInfo((bitInfo.Base as IAbsoluteAddressInfo).Area, byteOffset, (bitInfo.Base as IAbsoluteAddressInfo).BitOffset, (bitInfo.Base as IAbsoluteAddressInfo).Size);
				}

			} // if (rawDataToWrite != null)

			// The base, possibly rewritten above, is serialized by the writer for its own kind. It
			// goes inside the sub tag when writing and directly into tagList when only reading. On
			// failure stErrorMsg carries that writer's message.
			if (!AddAddressInfo(tagListForWriting, bByteSupport, baseInfo, nNeededId, out stErrorMsg))
				return false;

			// write initial value
			if (rawDataToWrite != null)
			{
                // The initial value tag holds the bit offset as Int16, already reduced modulo 32
                // for 8-byte bases, so bit 40 is written as 8.
                IDataNodeWriter writer = subTagList.AddDataTag((int)AddrTags.AddrInitialValue, ContentAlignment.Align40);
                
                writer.Write((Int16)bitOffset);
                // With force flags 0 or 1 the raw data is not sent, and a single zero byte takes
                // its place.
                if ((usForceFlags != null) && (((usForceFlags.Value == 0) || (usForceFlags.Value == 1))))
                {
                    writer.Write((Byte)0);
                }
                else
                {
                    writer.Write(rawDataToWrite);
                }
                writer.AlignWithFillByte(0);
                // Force flags are appended only when supplied, and each part is padded with zero
                // fill bytes.
                if (usForceFlags != null)
                {
                    writer.Write(usForceFlags.Value);
                    writer.AlignWithFillByte(0);
                }
            }
			return true;
		} // WriteAddressInfo()
		#endregion
	} // class BitAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2
	#endregion

	#region internal class DeRefAddressInfoWriter
	/// <summary>
	/// Writes a dereference: the pointer's base address inside an AddrDeRef sub tag, followed by an
	/// offset tag. Any raw data to write is appended to the offset tag.
	/// </summary>
	internal class DeRefAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		// CR1509 #7.1
		public bool WriteAddressInfo(IComplexNodeWriter tagList, System.Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			IDeRefAccessInfo2 dRef = (IDeRefAccessInfo2)addrInfo;
			IComplexNodeWriter subTagList = tagList.AddComplexTag((int)AddrTags.AddrDeRef);

			// Without a caller id, the fixed value 4711 is passed down to the base writer.
			Int32 nNeededId = nVarId.HasValue ? nVarId.Value : 4711;

			if (!AddAddressInfo(subTagList, RuntimeVersion, bByteSupport, dRef.Base, nNeededId, out stErrorMsg))
				return false;
			IDataNodeWriter writer = subTagList.AddDataTag((int)AddrTags.AddrOffset, ContentAlignment.Align40);
			writer.Write(dRef.Offset);
			if (rawDataToWrite != null)
			{
				writer.Write(rawDataToWrite);
				writer.AlignWithFillByte(0);
			}

			// stErrorMsg is set here only on success; on the early return it keeps the base
			// writer's message.
			stErrorMsg = "";
			return true;
		} // WriteAddressInfo()

		// DEPRECATED
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			stErrorMsg = string.Empty;
			return WriteAddressInfo(tagList, OnlineDevice.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
		} // WriteAddressInfo()


		// additionally true if the base is an absolute address info (only if base can write)
		public bool CanWrite { get { return true; } }

		/// <summary>
		/// The write size comes from the writer of the pointer's base, looked up through
		/// AddressInfoWriterCollection, not from the dereferenced type.
		/// </summary>
		public override Int32 GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo)
		{
			IDeRefAccessInfo2 deref = adrinfo as IDeRefAccessInfo2;
			// IMPORTANT!!! Floats, Doubles, Dates, etc. that are dereferenced must be always written via Int64 (CR1112bis)!
			// For this reason there is no workaround here to write exactly the sizeof the dereferenced type only
			// because the type info can be lost or is not yet known at address serialization
			return AddressInfoWriterCollection.GetAddressInfoWriter(deref.Base).GetNecessaryWriteSize(bByteSupport, deref.Base);
		} // GetNecessaryWriteSize()

		#endregion

		#region implementation
		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{
			return new IAddressInfo[] { ((IDeRefAccessInfo2)addrInfoOuter).Base };
		}

		#endregion

		#region IAddressInfoWriter2 Implementation
		public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
		{
			// Forcing depends only on the inherited CanForce, regardless of the address or runtime
			// version.
			return CanForce;
		} // CanForceSpecificAddressInfo()
		#endregion
	} // class DeRefAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2
	#endregion

	#region internal class StackRelativeAddressInfoWriter
	/// <summary>
	/// Writes a stack-relative address as one data tag. It uses AddrRelativeToSFB when the info
	/// reports StackRelative through IStackRelativeAddressInfo2, and AddrRelative otherwise,
	/// including when that interface is not implemented.
	/// </summary>
	internal class StackRelativeAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			IStackRelativeAddressInfo adri = (IStackRelativeAddressInfo)addrInfo;
			IDataNodeWriter writer = null;

            IStackRelativeAddressInfo2 ri2 = addrInfo as IStackRelativeAddressInfo2;
            if (ri2 != null && ri2.StackRelative)
			    writer = tagList.AddDataTag((int)AddrTags.AddrRelativeToSFB, ContentAlignment.Align40);
            else
                writer = tagList.AddDataTag((int)AddrTags.AddrRelative, ContentAlignment.Align40);

			// Area code and size are narrowed to Int16; offset code, size code and offset are
			// written at their own widths.
			writer.Write((Int16)adri.AreaCode);
			writer.Write((Int16)adri.Size);
			writer.Write(adri.OffsetCode);
			writer.Write(adri.SizeCode);
			writer.Write(adri.Offset);
			// A write appends the data with zero padding. A read instead appends the variable id
			// narrowed to Int16, followed by a zero Int16.
			if (rawDataToWrite != null)
			{
				writer.Write(rawDataToWrite);
				writer.AlignWithFillByte(0); // den WriteContent-TagData wird mit diesem Wert aufgefüllt
			}
			else
			{
				writer.Write((Int16)(Int32)nVarId);
				writer.Write((Int16)(0));
			}
			stErrorMsg = "";
			return true;
		} // WriteAddressInfo()

		// additionally true if the base is an absolute address info
		public bool CanWrite { get { return true; } }
		#endregion
	} // class StackRelativeAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter

	#endregion

	#region internal class ArrayAccessAddressInfoWriter
	/// <summary>
	/// Writes an array element access: the array base first, then a header with the dimension count
	/// and element size, then the bounds and index expression for each dimension.
	/// </summary>
	internal class ArrayAccessAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		public bool WriteAddressInfo(IComplexNodeWriter tagList, System.Version RuntimeVersion, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			IArrayAccessAddressInfo2 aa = (IArrayAccessAddressInfo2)addrInfo;
			// Every dimension needs exactly one index, so a two-dimensional array with a single
			// index is rejected.
			if (aa.Bounds.Length != aa.Indexes.Length)
			{
				stErrorMsg = "Invalid ArrayAccessAddressInfo: number of dimensions";
				return false;
			}
			Int32 nDim = aa.Bounds.Length;

			// Base, header and all dimension tags are added to this one AddrArrayInd sub tag, in
			// that order.
			IComplexNodeWriter subTagList = tagList.AddComplexTag((int)AddrTags.AddrArrayInd);

			Int32 nNeededId = nVarId.HasValue ? nVarId.Value : 4711;

			if (!AddAddressInfo(subTagList, RuntimeVersion, bByteSupport, aa.Base, nNeededId, out stErrorMsg))
				return false;
			// The header holds the dimension count as Int16 and BaseSize; raw data to write
			// follows it directly.
			IDataNodeWriter writer = subTagList.AddDataTag((int)AddrTags.AddrAccBoundIndexes, ContentAlignment.Align42);
			writer.Write((Int16)nDim);
			writer.Write(aa.BaseSize);
			if (rawDataToWrite != null)
			{
				writer.Write(rawDataToWrite);
				writer.AlignWithFillByte(0);
			}
			// Dimensions are written last to first: for bounds [0..9, 1..5], the 1..5 dimension
			// and its index come before 0..9. Each index is itself an address info, written by its
			// own writer in an AddrAccIndex sub tag right after its bounds.
			for (Int32 i = nDim - 1; i >= 0; --i)
			{
				writer = subTagList.AddDataTag((int)AddrTags.AddrAccBoundIndex, ContentAlignment.Align40);
				writer.Write((Int32)aa.Bounds[i].LowerBound);
				writer.Write((Int32)aa.Bounds[i].UpperBound);
				IComplexNodeWriter subTagList1 = subTagList.AddComplexTag((int)AddrTags.AddrAccIndex);
                if (!AddAddressInfo(subTagList1, RuntimeVersion, bByteSupport, aa.Indexes[i], nNeededId, out stErrorMsg))
					return false;
			}

			stErrorMsg = "";
			return true;
		} // WriteAddressInfo()

		// DEPRECATED
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			stErrorMsg = string.Empty;
			return WriteAddressInfo(tagList, OnlineDevice.RTS_VERSION_0000, bByteSupport, addrInfo, nVarId, rawDataToWrite, usForceFlags, out stErrorMsg);
		} // WriteAddressInfo()

		// additionally true only if the base can write
		public bool CanWrite { get { return true; } }

		/// <summary>
		/// No rounding happens here; BaseSize is returned unchanged.
		/// </summary>
		public override Int32 GetNecessaryWriteSize(bool bByteSupport, IAddressInfo adrinfo)
		{
			IArrayAccessAddressInfo2 arsi = (IArrayAccessAddressInfo2)adrinfo;
			// IMPORTANT!!! Floats, Doubles, Dates, etc. that are elements of a array must be always written via Int64 (CR1112bis)!
			// For this reason there is no workaround here to write exactly the sizeof the dereferenced type only
			// because the type info can be lost or is not yet known at address serialization
			return arsi.BaseSize; // muss auf 4-Byte-Grenze gerundet sein!
		} // GetNecessaryWriteSize()

		#endregion

		#region implementation
		public override bool RequiresComplexMonitoringSupport { get { return true; } }

		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{
			return null;
		}

		#endregion

		#region IAddressInfoWriter2 Implementation
		/// <summary>
		/// Forcing depends only on the inherited CanForce, not on the address or runtime version.
		/// </summary>
		public bool CanForceSpecificAddressInfo(IAddressInfo addrInfo, Version RuntimeSystemVersion)
		{
			return CanForce;
		} // CanForceSpecificAddressInfo()
		#endregion
	} // class ArrayAccessAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter2
	#endregion

	#region internal class OperatorAddressInfoWriter
	/// <summary>
	/// Writes an operator expression: an AddrOperator sub tag holding the mapped operator code,
	/// followed by each operand written by its own writer.
	/// </summary>
	internal class OperatorAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			IOperatorAddressInfo operatorAi = (IOperatorAddressInfo)addrInfo;
			OperatorCodes operatorCode = OperatorMapping.GetOperatorCode(operatorAi.Operator);

			// Operators without an entry in OperatorMapping are rejected with a message naming the
			// operator.
			if (operatorCode == OperatorCodes.None)
			{
				stErrorMsg = string.Format(Strings.Err_UnsupportedOperator_1, operatorAi.Operator);
				return false;
			}
			IComplexNodeWriter subTagList = tagList.AddComplexTag((int)AddrTags.AddrOperator);

			// write operator code
			IDataNodeWriter writer = subTagList.AddDataTag((int)AddrTags.AddrOpCode, ContentAlignment.Align42);
			writer.Write((UInt16)operatorCode);
			
			// Operands are written in the order of Operands, and an empty list writes only the
			// code. nVarId must have a value here, because Value is read for every operand and
			// throws InvalidOperationException when null.
			foreach (IAddressInfo operand in operatorAi.Operands)
			{
				// Object (no size) / +7: In the case of an operator the variable ID must be always
				// guaranteed by a sub ID tag. For these reason the variable ID 
				// is required at this point. Why not always?
				if (!AddAddressInfo(subTagList, bByteSupport, operand, nVarId.Value, out stErrorMsg))
					return false;
			}
			stErrorMsg = "";
			return true;
		} // WriteAddressInfo()

		// only true in special cases
		public bool CanWrite { get { return false; } }

		#endregion

		#region implementation
		public override bool RequiresComplexMonitoringSupport { get { return true; } }

		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{
			return null;
		}

		#endregion
	} // class OperatorAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	#endregion

	// +++ CR2069
	#region internal class SignedConstantAddressInfoWriter
	internal class SignedConstantAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Writes a constant as one AddrConstInteger tag: a size field of 4, then the value
		/// narrowed to Int32. nVarId and rawDataToWrite are not used.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			ISignedConstantAddressInfo signedConstantAi = (ISignedConstantAddressInfo)addrInfo;

			IDataNodeWriter writer = tagList.AddDataTag((int)AddrTags.AddrConstInteger, ContentAlignment.Align40);

			writer.Write(4);	// AddrContSize --> always 4 in V2.668
			writer.Write((Int32)signedConstantAi.Value);

			stErrorMsg = "";
			return true;
		} // WriteAddressInfo()

		// false in most cases
		public bool CanWrite { get { return false; } }

		#endregion

		#region implementation
		public override bool RequiresComplexMonitoringSupport { get { return true; } }

		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{
			return null;
		}

		#endregion
	} // class SignedConstantAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	#endregion
	// --- CR2069

	#region internal class FunctionAddressInfoWriter
	internal class FunctionAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Writes a function call. A data tag first holds the function pointer, parameter layout,
		/// result location, variable id and signature size. Then one parameter list entry follows
		/// for each input parameter. Last, the signature buffer is appended to that first data tag.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			if (tagList is IComplexNodeWriter2)
			{
				Swapper swapper = new Swapper(true);
				TargetByteOrder targetByteOrder = (tagList as IComplexNodeWriter2).ByteOrder;

				IFunctionAddressInfo faddrInfo = (IFunctionAddressInfo)addrInfo;
				IComplexNodeWriter complexTagList = tagList.AddComplexTag((int)AddrTags.AddrFunctionWrite);
				IDataNodeWriter writer = complexTagList.AddDataTag((int)AddrTags.AddrFunctionData, ContentAlignment.Align40);
				writer.Write(faddrInfo.FunctionPointerArea);
				writer.Write(faddrInfo.FunctionPointerOffset);
				writer.Write(faddrInfo.ImplementationStyle);
				writer.Write(faddrInfo.InputParameterCount);
				writer.Write(faddrInfo.ResultOffset);
				writer.Write((Int16)faddrInfo.ResultSize);
				writer.Write((Int16)nVarId.Value);
				writer.Write(faddrInfo.SignatureSize);

				//CR3007 Mantis 4525
				Int32 signatureSize = faddrInfo.ResultOffset;	// Input parameter + Funktionswert
				Byte[] dataBuffer = new Byte[signatureSize];

				for (Int32 i = 0; i < faddrInfo.InputParameterCount; i++)
				{
					if (faddrInfo.InputParameterAddressInfos[i] is ISignedConstantAddressInfo)
					{
						Int32 nParamSize = 0;
						ISignedConstantAddressInfo signedConstantAddrInfo = faddrInfo.InputParameterAddressInfos[i] as ISignedConstantAddressInfo;
						IntegerUnion writeBufferUnion = new IntegerUnion();

						// A parameter's size is the distance to the next parameter's offset, or to
						// ResultOffset for the last one. The first parameter's size is taken
						// directly as InputParameterOffsets[1] or ResultOffset. With offsets 0, 4
						// and ResultOffset 6, parameter 0 is 4 bytes and parameter 1 is 2 bytes.
						if (i == 0)
						{
							if (faddrInfo.InputParameterCount == 1)
								nParamSize = faddrInfo.ResultOffset;
							else
								nParamSize = faddrInfo.InputParameterOffsets[1];
						}
						else
						{
							if (i < (faddrInfo.InputParameterCount - 1))
								nParamSize = faddrInfo.InputParameterOffsets[i + 1] - faddrInfo.InputParameterOffsets[i];
							else
								nParamSize = faddrInfo.ResultOffset - faddrInfo.InputParameterOffsets[i];
						}

						// CR3111 & CR2804
						if (targetByteOrder == TargetByteOrder.ByteOrder2)
						{
							if (nParamSize == 4)			// @CR2804: Need to be an Int32
								writeBufferUnion.m_int0 = swapper.Swap((Int32)signedConstantAddrInfo.Value);
                            else if (nParamSize == 2)		// @CR2804: Need to be an Int16 
								writeBufferUnion.m_short0 = swapper.Swap((Int16)signedConstantAddrInfo.Value);
                            else if (nParamSize == 1)		// @CR2804: Need to be an Int8  
								writeBufferUnion.m_byte0 = (byte)signedConstantAddrInfo.Value;
						}
						else
						{
							writeBufferUnion.m_long = signedConstantAddrInfo.Value;
						}

						// As many low union bytes are copied as the parameter size, up to four, so
						// a parameter larger than four bytes gets only its first four.
						dataBuffer[faddrInfo.InputParameterOffsets[i]] = writeBufferUnion.m_byte0;
						if (nParamSize > 1)
							dataBuffer[faddrInfo.InputParameterOffsets[i] + 1] = writeBufferUnion.m_byte1;
						if (nParamSize > 2)
							dataBuffer[faddrInfo.InputParameterOffsets[i] + 2] = writeBufferUnion.m_byte2;
						if (nParamSize > 3)
							dataBuffer[faddrInfo.InputParameterOffsets[i] + 3] = writeBufferUnion.m_byte3;

						// Offset
						IComplexNodeWriter tmpComplexTagList = complexTagList.AddComplexTag((int)AddrTags.AddrFunctionWriteParaList);	// @CR3007
						IDataNodeWriter tmpWriter = tmpComplexTagList.AddDataTag((int)AddrTags.AddrFunctionWriteParaListOffset, ContentAlignment.Align40);
						tmpWriter.Write(faddrInfo.InputParameterOffsets[i]);
					}
					else
					{
						// +++ CR3007
						IComplexNodeWriter tmpComplexTagList = complexTagList.AddComplexTag((int)AddrTags.AddrFunctionWriteParaList);

						// Offset
						IDataNodeWriter tmpWriter = tmpComplexTagList.AddDataTag((int)AddrTags.AddrFunctionWriteParaListOffset, ContentAlignment.Align40);
						tmpWriter.Write(faddrInfo.InputParameterOffsets[i]);

						// Non-constant parameters are serialized by their own writer inside their
						// parameter list entry, after the offset.
						if (!AddAddressInfo(tmpComplexTagList, bByteSupport, faddrInfo.InputParameterAddressInfos[i], nVarId.Value, out stErrorMsg))
							return false;
						// --- CR3007
					}
				}

				// @CR3007
				for (Int32 i = 0; i < faddrInfo.SignatureSize; ++i)
				{
					if (i < signatureSize)
						writer.Write(dataBuffer[i]);
					else
						writer.Write((Byte)0);
				}

				stErrorMsg = "";
				return true;
			}
			else
			{
				// The target byte order is only available through IComplexNodeWriter2, so other
				// tag lists are rejected.
				stErrorMsg = "FunctionAddressInfoWriter: Internal error, expected IComplexNodeWriter2";
				return false;
			}
		} // WriteAddressInfo()

		// false in most cases
		public bool CanWrite { get { return false; } }

		#endregion

		#region implementation
		public override bool RequiresComplexMonitoringSupport { get { return true; } }

		protected override IAddressInfo[] GetReferencedAddressInfos(IAddressInfo addrInfoOuter)
		{
			return null;
		}

		#endregion
	} // class FunctionAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	#endregion

	// +++ CR3280
	#region internal class ParameterAddressInfoWriter
	internal class ParameterAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	{
		#region IAddressInfoWriter Members

		/// <summary>
		/// Writes a parameter address as one AddrParameter tag. It holds module type, instance and
		/// parameter id, then the byte offset, then either the write length and data or the read
		/// length and variable id.
		/// </summary>
		public bool WriteAddressInfo(IComplexNodeWriter tagList, bool bByteSupport, IAddressInfo addrInfo, int? nVarId, byte[] rawDataToWrite, UInt16? usForceFlags, out string stErrorMsg)
		{
			IParameterAddressInfo parameterAddrInfo = (IParameterAddressInfo)addrInfo;

			// No zero bit parameter
			if(parameterAddrInfo.BitSize <= 0)
			{
				stErrorMsg = "ParameterAddressInfoWriter: bit size is not positive";
				return false;
			}

			// No write for < 8 bits
			if(rawDataToWrite != null && parameterAddrInfo.BitSize <= 7)
			{
				stErrorMsg = "ParameterAddressInfoWriter: cannot write less than 8 bit";
				return false;
			}

			IDataNodeWriter writer = tagList.AddDataTag((int)AddrTags.AddrParameter, ContentAlignment.Align40);

			writer.Write((UInt32)parameterAddrInfo.ModuleType);
			writer.Write((UInt32)parameterAddrInfo.ModuleInstance);
			writer.Write((UInt32)parameterAddrInfo.ParameterId);

			// A BitOffset of 20 gives byte 2; the bit position within the byte is dropped.
			writer.Write((UInt32)(parameterAddrInfo.BitOffset/8));	// offset must be in byte

			if(rawDataToWrite != null)
			{
				writer.Write((UInt16)rawDataToWrite.Length);	// required for writing (it's a byte array)
				writer.Write(rawDataToWrite);
				writer.AlignWithFillByte(0);
			}
			else
			{
				// Reads round the bit size up to whole bytes, so 12 bits give 2.
				writer.Write((UInt16)((parameterAddrInfo.BitSize+7)/8));		// for reading the bit is relevant
				writer.Write((UInt16)nVarId.Value);
			}

			stErrorMsg = "";
			return true;
		} // WriteAddressInfo()

		// additionally true if the base is an absolute address info
		public bool CanWrite { get { return true; } }
		#endregion

		#region implementation
		public override int GetNecessaryWriteSize(bool bByteSupport, IAddressInfo addrInfo)
		{
			// Same rounding as the read length: 9 bits need 2 bytes and 8 bits need 1.
			return (((IParameterAddressInfo)addrInfo).BitSize+7)/8;
		}
		#endregion
	} // class ParameterAddressInfoWriter : AddressInfoWriterBase, IAddressInfoWriter
	#endregion
} // namespace PELTELOR.ElreVia.OnlineManager
